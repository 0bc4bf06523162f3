/*
 * Holds a tracer constant parameter. The real name and the TracerConstant kind go to the base
 * class, and the data type and constant type are fixed at construction.
 */
using System.Diagnostics;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    /// <summary>
    /// The debugger display shows the kind, the name, the constant type and a converted form of
    /// Value on one line.
    /// </summary>
    [DebuggerDisplay("{Type} {Name} {ConstantType} Value:{Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(Value)}")]
    internal class TracerConstantParameter : InstructionParameterBase<IValue>, ITracerConstantParameter
    {
        public TracerConstantParameter(string realName, ConstantType constantType, DataType dataType)
            : base(realName, InstructionParameterType.TracerConstant)
        {
            DataType         = dataType;
            ConstantType = constantType;
        }

        public DataType DataType { get; }
        public ConstantType ConstantType { get; }
    }
}
