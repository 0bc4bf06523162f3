/*
 * Typed collection of instruction parameters whose queries mirror the LINQ operators. Each query
 * selects by an IInstructionParameterDefinition instead of a predicate and returns the
 * definition's parameter type TResult. The out variance on T lets a collection of a derived
 * parameter type be used as one of IInstructionParameter.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstructionParameterCollection<out T> : IEnumerable<T> where T : IInstructionParameter
    {
        /// <summary>
        /// Returns another parameter collection instead of a plain sequence, so a filtered result
        /// can be queried again by definition.
        /// </summary>
        new IInstructionParameterCollection<TResult> OfType<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter;
        TResult Single<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter;
        TResult SingleOrDefault<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter;
        bool Any<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter;
        int Count<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter;
        TResult First<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter;
        TResult Last<TResult>(IInstructionParameterDefinition<TResult> instructionParameterDefinition) where TResult : class, IInstructionParameter;
    }
}
