using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Represents a D-Signature parameter in a protection or check instruction.
    /// </summary>
    internal interface IDSignatureParameter : IInstructionParameter, IDataTypeParameter
    {
        /// <summary>
        /// Represents the D-Signature type this parameter is associated with.
        /// </summary>
        DSignatureType DSignatureType { get; }
    }
}
