using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
    /// <summary>
    /// Reaching Definitions section solution initializer
    /// </summary>
    internal class ReachingDefinitionsSectionSolutionInitializer<TDefinition> :
        ISectionSolutionInitializer<System.Collections.Generic.HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>>
        where TDefinition : IDefinition
    {
        private readonly ISectionSolutionInitializer<System.Collections.Generic.HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>> m_BaseInitializer;
        private readonly ReachingDefinitonsTfcWithKillSet<TDefinition> m_TfcWithKillSet;

        /// <summary>
        /// creates an instance of <see cref="ReachingDefinitionsSectionSolutionInitializer{TDefinition}"/>
        /// </summary>
        /// <param name="blockControlFlowGraph">The control flow graph to work on.</param>
        /// <param name="statements">The statements of the section.</param>
        /// <param name="tfcWithKillSet">A transfer function collector that provides kill sets</param>
        public ReachingDefinitionsSectionSolutionInitializer(IBlockControlFlowGraph blockControlFlowGraph, System.Collections.Generic.IEnumerable<IAnalyzerStatement> statements, ReachingDefinitonsTfcWithKillSet<TDefinition> tfcWithKillSet)
        {
            if (blockControlFlowGraph == null)
                throw new System.ArgumentNullException(nameof(blockControlFlowGraph));
            if (statements == null)
                throw new System.ArgumentNullException(nameof(statements));
            if (tfcWithKillSet == null)
                throw new System.ArgumentNullException(nameof(tfcWithKillSet));

            m_TfcWithKillSet = tfcWithKillSet;
            // The base initializer is told the analysis runs forward, so the border set is taken
            // as the section's entry state.
            m_BaseInitializer = new DefaultStatementBasedSectionSolutionInitializer<HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>>(blockControlFlowGraph, statements, DataflowDirection.Forward);
        }

        #region ISectionSolutionInitializer<HashSet<TDefinition>,ReachingDefinitionsSolutionWithGenKillSet<TDefinition>> Members

        public void InitializeSectionSolution(ReachingDefinitionsSolutionWithGenKillSet<TDefinition> sectionSolution, HashSet<TDefinition> vBorder)
        {
            m_BaseInitializer.InitializeSectionSolution(sectionSolution, vBorder);
            // Gen and Kill are computed after the base initialization, because they are read from
            // the Statements collection that the section solution exposes.
            InitializeSectionGenKill(sectionSolution);
        }


        #endregion ISectionSolutionInitializer<HashSet<TDefinition>,ReachingDefinitionsSolutionWithGenKillSet<TDefinition>> Members

        /// <summary>
        /// Initializes the Gen and Kill set of the section. Therefore calculate
        /// the transfer function of the section. As this transfer function does not
        /// depend on any input, the result is exactly Gen resp. Kill.
        /// </summary>
        /// <param name="solutionWithGenKillSet">The solution of the section in which the results will be stored</param>
        private void InitializeSectionGenKill(ReachingDefinitionsSolutionWithGenKillSet<TDefinition> solutionWithGenKillSet)
        {
            // A section without statements keeps the empty Gen and Kill sets from the constructor,
            // so its transfer function passes IN through unchanged.
            if (solutionWithGenKillSet.Statements.Count > 0)
            {
                // Starting from the empty input makes the last cumulative result equal Gen alone.
                // For example, statements writing d1 and then d2 (same area as d1) give Gen {d2}
                // and Kill {d1}.
                TransferFunctionResultWithKillSet<TDefinition> sectionResult =
                    m_TfcWithKillSet.YieldResults(solutionWithGenKillSet.Statements, ReachingDefinitonsTfcWithKillSet<TDefinition>.s_NoDefinitions).Last();

                // These are the same set instances the enumeration built, not copies.
                solutionWithGenKillSet.Kill = sectionResult.Kill;
                solutionWithGenKillSet.Gen = sectionResult.Result;
            }
        }
    }
}
