/*
 * Holds a tracer expectation parameter whose expectation type and data type are fixed at
 * construction and exposed read-only, while the base class keeps the real name and the parameter
 * kind.
 */
using System.Diagnostics;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    /// <summary>
    /// The debugger display puts the kind, the name and a converted form of Value on one line.
    /// </summary>
    [DebuggerDisplay("{Type} {Name} {TracerType} Value:{Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(Value)}")]
    internal class TracerExpectationParameter : InstructionParameterBase<IValue>, ITracerExpectationParameter
    {
        public TracerExpectationParameter(string realName, TracerExpectationType tracerExpectationType, DataType dataType)
            : base(realName, InstructionParameterType.TracerConstant)
        {
            DataType         = dataType;
            TracerExpectationType = tracerExpectationType;
        }

        public DataType DataType { get; }
        public TracerExpectationType TracerExpectationType { get; }
    }
}
