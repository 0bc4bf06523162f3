/*
 * Runs reaching definitions analysis on a block's control flow graph. It builds a GenericAnalyzer
 * from a reaching definitions config and a forward dataflow algorithm, then presents the resulting
 * sections as ReachingDefinitionsSolution instances. The constructor only stores the graph,
 * statements and definitions. Each Analyze call builds a fresh config, algorithm and generic
 * analyzer, so no solution state carries over between calls; only the entry set is kept, for the
 * Definitions property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
using Siemens.Welrator.PlcLanguages.BlockServices.Shared;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
	/// <summary>
	/// Detects reaching definitions dataflow problems and solves them.
	/// </summary>
	internal class ReachingDefinitionsAnalyzer<TDefinition>
		: IAnalyzer<HashSet<TDefinition>, ReachingDefinitionsSolution<TDefinition>>
		where TDefinition : IDefinition
	{		
		public ReachingDefinitionsAnalyzer(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements, ICollection<TDefinition> definitions)
		{
			if (blockControlFlowGraph == null)
			{
				throw new ArgumentNullException(nameof(blockControlFlowGraph));
			}
			if (statements == null)
			{
				throw new ArgumentNullException(nameof(statements));
			}
			if (definitions == null)
			{
				throw new ArgumentNullException(nameof(definitions));
			}
			m_BlockControlFlowGraph = blockControlFlowGraph;
			m_Statements = statements;
			m_Definitions = definitions;
		}

		/// <summary>
		/// Analyzes with an empty entry set, which also lets the other overload pass the given
		/// definitions on without a Union.
		/// </summary>
		public IAnalyzedBlockControlFlowGraph<ReachingDefinitionsSolution<TDefinition>> Analyze()
		{
			var vEntry = new HashSet<TDefinition>();
			return Analyze(vEntry);
		}
		
		public IAnalyzedBlockControlFlowGraph<ReachingDefinitionsSolution<TDefinition>> Analyze(HashSet<TDefinition> vEntry)
		{
			if (vEntry == null)
			{
				throw new ArgumentNullException(nameof(vEntry));
			}
			m_VEntryDefinitions = vEntry;
			// Union removes definitions that occur both in the block and in the entry set. With an
			// empty entry set the given collection is passed on as is. The union is a deferred
			// LINQ query, not a materialized set.
			var allMentionedDefinitions = m_VEntryDefinitions.Count == 0 ? m_Definitions : m_Definitions.Union(m_VEntryDefinitions);
			var genericAnalyzer = new GenericAnalyzer<HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>>(m_BlockControlFlowGraph, 
				new ReachingDefinitionsAnalyzerConfig<TDefinition>(m_BlockControlFlowGraph, m_Statements, allMentionedDefinitions),
				new GenericForwardDataflowAlgorithm<HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>>(m_BlockControlFlowGraph));
			var analyzedGraph = genericAnalyzer.Analyze(vEntry);
			// Cast re-types each section from the gen/kill solution type to
			// ReachingDefinitionsSolution; LINQ Cast throws InvalidCastException for any element
			// that is not one.
			return new AnalyzedBlockControlFlowGraph<HashSet<TDefinition>, ReachingDefinitionsSolution<TDefinition>>(m_BlockControlFlowGraph, analyzedGraph.Sections.Cast<ReachingDefinitionsSolution<TDefinition>>());
		}

		/// <summary>
		/// Before the first Analyze call, m_VEntryDefinitions is empty, so this property yields
		/// only the given definitions.
		/// </summary>
		public IEnumerable<TDefinition> Definitions => m_Definitions.Union(m_VEntryDefinitions);

		private readonly IBlockControlFlowGraph m_BlockControlFlowGraph;
		private readonly IEnumerable<IAnalyzerStatement> m_Statements;
		private readonly ICollection<TDefinition> m_Definitions;
		/// <summary>
		/// Replaced on each Analyze(vEntry) call, so Definitions reflects the entry set of the
		/// latest analysis.
		/// </summary>
		private HashSet<TDefinition> m_VEntryDefinitions = new HashSet<TDefinition>();
	}
}
