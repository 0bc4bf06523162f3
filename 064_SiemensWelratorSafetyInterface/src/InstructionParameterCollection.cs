using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IInstructionParameter = global::Siemens.Welrator.Safety.Interface.Trees.Coded.IInstructionParameter;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Read-only wrapper that filters parameters with definitions; it keeps the sequence as given,
    /// so enumeration re-runs any lazy source.
    /// </summary>
    class InstructionParameterCollection<T> : IInstructionParameterCollection<T> where T : class, IInstructionParameter
    {
        private readonly IEnumerable<T> m_Collection;
        public InstructionParameterCollection(IEnumerable<T> collection)
        {
            // A null source is rejected up front so later queries never fail on a null enumerable.
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            m_Collection = collection;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Keeps only elements of TResult that also satisfy the definition; the result is lazy and
        /// re-evaluated on each use.
        /// </summary>
        public IInstructionParameterCollection<TResult> OfType<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter
        {
            return new InstructionParameterCollection<TResult>(m_Collection.OfType<TResult>().Where(t => instructionParameterDefinition.IsMatch(t)));
        }

        /// <summary>
        /// Throws when none or more than one parameter matches, so it enforces uniqueness.
        /// </summary>
        public TResult Single<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter
        {
            return OfType(instructionParameterDefinition).Single();
        }

        /// <summary>
        /// Returns null on no match but still throws when several match.
        /// </summary>
        public TResult SingleOrDefault<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter
        {
            return OfType(instructionParameterDefinition).SingleOrDefault();
        }

        public bool Any<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter
        {
            // Short-circuits at the first match instead of building a filtered collection.
            return m_Collection.OfType<TResult>().Any(t => instructionParameterDefinition.IsMatch(t));
        }

        public int Count<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter
        {
            return OfType(instructionParameterDefinition).Count();
        }

        public TResult First<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter
        {
            // Throws when nothing matches; stops at the first hit.
            return m_Collection.OfType<TResult>().First(t => instructionParameterDefinition.IsMatch(t));
        }

        public TResult Last<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter
        {
            return OfType(instructionParameterDefinition).Last();
        }
    }
}
