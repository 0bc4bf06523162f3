/*
 * Immutable instruction parameter of the Context kind that carries the context type and data type
 * chosen by its template, alongside the real name kept by the base class.
 */
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class ContextParameter : InstructionParameterBase<IValue>, IContextParameter
    {
        public DataType DataType { get; }

        public ContextType ContextType { get; }

        public ContextParameter(string realName, ContextType type, DataType dataType)
            : base(realName, InstructionParameterType.Context)
        {
            DataType = dataType;
            ContextType = type;
        }
    }
}
