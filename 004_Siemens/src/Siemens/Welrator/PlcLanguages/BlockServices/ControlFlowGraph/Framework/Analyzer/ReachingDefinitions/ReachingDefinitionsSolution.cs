using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;


namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
    /// <summary>
    /// Reaching Definitions section solution
    /// </summary>
    internal class ReachingDefinitionsSolution<TDefinition> : StatementBasedSectionSolution<System.Collections.Generic.HashSet<TDefinition>>
    {
        /// <summary>
        /// Compares the state of two sections if the state is a set.
        /// </summary>
        /// <param name="lhs">The first set for compare.</param>
        /// <param name="rhs">The second set for compare.</param>
        /// <returns>True if both set are equal, false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">lhs is null.</exception>
        public override bool HaveEqualValues(System.Collections.Generic.HashSet<TDefinition> lhs, System.Collections.Generic.HashSet<TDefinition> rhs)
        {
            if (lhs == null)
                throw new System.ArgumentNullException(nameof(lhs));

            // Only lhs is checked here. Equality is by set content, not by reference, which the
            // fixpoint iteration relies on to detect that nothing changed.
            return lhs.SetEquals(rhs);
        }
    }
}
