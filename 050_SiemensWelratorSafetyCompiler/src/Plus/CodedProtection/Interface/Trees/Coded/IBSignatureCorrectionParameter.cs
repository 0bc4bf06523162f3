using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Specifies a parameter of a protection instruction that is connected to BSignatures.
    /// </summary>
    internal interface IBSignatureCorrectionParameter : IDataTypeParameter
    {
        /// <summary>
        /// A flag that specifies whether the macro targeting this parameter needs to be changed to a different
        /// macro machine based on whether the parameter's value is valid.
        /// </summary>
        bool NeedsMacroMachineReplacement { get; }

        /// <summary>
        /// The value of the parameter.
        /// </summary>
        IBSignatureCorrectionValue Value { get; set; }

        /// <summary>
        /// The instruction parameter that is connected to this parameter.
        /// </summary>
        IInstructionParameter InstructionParameter { get; }
    }
}
