/*
 * Immutable instruction parameter of the D_Signatur kind that records the D-signature variant and
 * data type its template resolved, while the base class holds the real name and parameter type.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class DSignatureParameter : InstructionParameterBase<IValue>, IDSignatureParameter
    {
        public DataType DataType { get; }

        public DSignatureType DSignatureType { get; }

        public DSignatureParameter(string realName, DSignatureType type, DataType dataType)
            : base(realName, InstructionParameterType.D_Signatur)
        {
            DataType = dataType;
            DSignatureType = type;
        }
    }
}
