/*
 * Holds a propagation instruction parameter. The base class gets the real name and the Propagation
 * parameter kind, while the data type and propagation type are fixed at construction and exposed
 * read-only.
 */
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class PropagationParameter : InstructionParameterBase<IValue>, IPropagationParameter
    {
        public PropagationParameter(string realName, PropagationParameterType type, DataType dataType)
            : base(realName, InstructionParameterType.Propagation)
        {
            DataType             = dataType;
            PropagationParameterType = type;
        }

        public DataType                   DataType             { get; }
        public PropagationParameterType PropagationParameterType { get; }
    }
}
