/*
 * Simple-type signature-correction parameter bound directly to a given interface parameter, which
 * reports NeedsMacroMachineReplacement as true. InstructionParameterExpand reads its
 * InterfaceParameter to leave that input out of expansion.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class CodedBSigCorrParameterNeedsReplacement : InstructionParameterBase<IValue>,
            ICodedBSignatureCorrectionParameter
    {
        public CodedBSigCorrParameterNeedsReplacement(string name, IInterfaceParameter interfaceParameter, DataType dataType)
            : base(name, InstructionParameterType.Simple)
        {
            InterfaceParameter = interfaceParameter;
            DataType = dataType;
        }

        public IInterfaceParameter InterfaceParameter { get; }

        public bool NeedsMacroMachineReplacement => true;

        /// <summary>
        /// The casting getter throws InvalidCastException when the base Value is a non-null IValue
        /// of another kind.
        /// </summary>
        IBSignatureCorrectionValue IBSignatureCorrectionParameter.Value
        {
            get => (IBSignatureCorrectionValue)Value;
            set => Value = value;
        }

        public DataType DataType { get; }

        /// <summary>
        /// Returns the same object as InterfaceParameter, with no lookup, unlike
        /// BSigCorrParamNoSpecReplacementBase.
        /// </summary>
        public IInstructionParameter InstructionParameter => InterfaceParameter;
    }
}
