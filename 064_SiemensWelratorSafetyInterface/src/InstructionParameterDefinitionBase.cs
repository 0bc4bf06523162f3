using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.DataContracts;
using IInstructionParameter = global::Siemens.Welrator.Safety.Interface.Trees.Coded.IInstructionParameter;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// A definition is a list of predicates combined with AND; subclasses add them in their
    /// constructors.
    /// </summary>
    abstract class InstructionParameterDefinitionBase<T> : IInstructionParameterDefinition<T> where T : class, IInstructionParameter
    {
        protected List<Func<T, bool>> Matches { get; } = new List<Func<T, bool>>();

        public bool IsMatch(T instructionParameter)
        {
            // A null parameter never matches, so predicates need not guard against null.
            if (instructionParameter == null)
                return false;

            // With no predicates registered every non-null parameter matches.
            return Matches.All(t => t(instructionParameter));
        }
    }
}
