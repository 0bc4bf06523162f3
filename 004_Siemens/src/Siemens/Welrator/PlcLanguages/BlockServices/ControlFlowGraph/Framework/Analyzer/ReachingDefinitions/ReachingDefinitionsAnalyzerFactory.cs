using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;
using Siemens.Welrator.PlcLanguages.BlockServices.Shared;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
	/// <summary>
	/// Provides specialized instances for analysis and analysis result navigation regarding reaching definitione analysis.
	/// </summary>
	internal static class ReachingDefinitionsAnalyzerFactory
	{
		/// <summary>
		/// Creates an analyzer that calculates reaching definitions based on given statements and definitions in a block.
		/// </summary>
		/// <typeparam name="TDefinition">Type of definitions.</typeparam>
		/// <param name="blockControlFlowGraph">The objet that is wrapping given statements.</param>
		/// <param name="statements">The statements that should be part of the analysis</param>
		/// <param name="definitions">Kinds of symbolic definitions. Definitions describe accesses in detail.</param>
		public static IAnalyzer<HashSet<TDefinition>, ReachingDefinitionsSolution<TDefinition>> CreateAnalyzer<TDefinition>(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements, ICollection<TDefinition> definitions)
			where TDefinition : IDefinition
		{
			// The given definitions only set the scope of the transfer functions. Entry
			// definitions are passed later to Analyze.
			return new ReachingDefinitionsAnalyzer<TDefinition>(blockControlFlowGraph, statements, definitions);
		}

		/// <summary>
		/// Creates an iterator instance used for analysis result navigation regarding reaching definitions analysis.
		/// </summary>
		/// <typeparam name="TDefinition">Type of definitions.</typeparam>
		/// <param name="analyzedGraph">Analysis result of reaching definitions analysis.</param>
		/// <param name="dbRegisterDefinitions">Additional defintions that should be incooperated to the analyssis result.</param>
		public static AnalysisIterator<HashSet<TDefinition>> CreateIterator<TDefinition>(this IAnalyzedBlockControlFlowGraph<ReachingDefinitionsSolution<TDefinition>> analyzedGraph, IEnumerable<TDefinition> dbRegisterDefinitions)
			where TDefinition : IDefinition
		{
			// The iterator walks statement by statement inside each section, using per-statement
			// transfer functions based on dbRegisterDefinitions.
			return AnalysisIterator<HashSet<TDefinition>>.FromGraph(analyzedGraph, CreateIteratorConfig(dbRegisterDefinitions));
		}

		private static IStatementTransferFunctionsProviderConfig<HashSet<TDefinition>> CreateIteratorConfig<TDefinition>(IEnumerable<TDefinition> dbRegisterDefinitions)
			where TDefinition : IDefinition
		{
			IStatementTransferFunctionsProvider<HashSet<TDefinition>> statementTransferFunctionsProvider = CreateStatementTransferFunctionProvider(dbRegisterDefinitions);
			return new ReachingDefinitionsTransferFunctionsProviderConfig<TDefinition>(statementTransferFunctionsProvider);
		}

		/// <summary>
		/// The same transfer-function calculator type as in the analysis is used per statement
		/// here. It is built from dbRegisterDefinitions only, so definitions given only to the
		/// analyzer or in its entry set are not part of this definition set.
		/// </summary>
		private static IStatementTransferFunctionsProvider<HashSet<TDefinition>> CreateStatementTransferFunctionProvider<TDefinition>(IEnumerable<TDefinition> dbRegisterDefinitions)
			where TDefinition : IDefinition
		{
			return new ReachingDefinitonsTfcWithKillSet<TDefinition>(dbRegisterDefinitions);
		}
	}

}
