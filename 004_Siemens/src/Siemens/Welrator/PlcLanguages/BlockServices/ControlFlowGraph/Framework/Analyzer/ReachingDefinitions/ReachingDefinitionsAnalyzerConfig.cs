/*
 * Supplies the reaching definitions parts used by GenericAnalyzer: one transfer function
 * calculator built from all mentioned definitions, a section solution initializer that shares that
 * calculator, and a union-based meet operator. The forward algorithm resets In to an empty set and
 * then calls Meet once per predecessor, so In ends as the union of all predecessor Out values.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;
using Siemens.Welrator.PlcLanguages.BlockServices.Shared;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
	/// <summary>
	/// Provides specific analyzer configurations (meet operator, transfer function calculator, section solution initializer) 
	/// for reaching definitions analysis.
	/// </summary>
	internal class ReachingDefinitionsAnalyzerConfig<TDefinition>
		: IAnalyzerConfig<HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>>
		where TDefinition : IDefinition
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public ReachingDefinitionsAnalyzerConfig(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements, IEnumerable<TDefinition> definitions)
		{
			m_TransferFunctionCalculator = new ReachingDefinitonsTfcWithKillSet<TDefinition>(definitions);
			// The initializer gets the same calculator instance that GetTransferFunctionCalculator
			// returns, so initialization and solving use one calculator.
			m_SectionSolutionInitializer = new ReachingDefinitionsSectionSolutionInitializer<TDefinition>(blockControlFlowGraph, statements, m_TransferFunctionCalculator);
		}		

		/// <summary>
		/// The section language is ignored, so every section gets the same calculator whatever its
		/// language.
		/// </summary>
		public ITransferFunctionCalculator<HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>> GetTransferFunctionCalculator(SectionLanguage sectionLanguage)
		{
			return m_TransferFunctionCalculator;
		}

		#region IAnalyzerConfig members

		public ISectionSolutionInitializer<HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>> SectionSolutionInitializer => m_SectionSolutionInitializer;

		public MeetOperator<HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>> MeetOperator => Meet;

		#endregion


		#region meet operator implementation

		/// <summary>
		/// Changes In in place and returns it. Example: predecessors with Out {d1} and {d1, d2}
		/// give In {d1, d2} after both calls.
		/// </summary>
		private static HashSet<TDefinition> Meet(IStatementBasedSectionSolution<HashSet<TDefinition>> solutionToCalulate, IStatementBasedSectionSolution<HashSet<TDefinition>> predecessorSolution)
		{
			solutionToCalulate.In.UnionWith(predecessorSolution.Out);
			return solutionToCalulate.In;
		}

		#endregion	

		private readonly ReachingDefinitonsTfcWithKillSet<TDefinition> m_TransferFunctionCalculator;
		private readonly ISectionSolutionInitializer<HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>> m_SectionSolutionInitializer;
	}

}
