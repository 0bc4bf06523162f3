/*
 * Builds the forward RLO dataflow analyzer and the iterator that walks its results. CreateAnalyzer
 * joins the graph, a config and a GenericForwardDataflowAlgorithm into a
 * DefaultStatementBasedAnalyzer. The config carries FLD, STL and BRIVOBEX transfer function
 * calculators, a forward section solution initializer and RLOAnalysisMeetOperator.Meet.
 * CreateIterator uses the same three calculators on a graph that has already been analyzed. Each
 * property getter builds new instances on every read, so analyzers and iterators share no
 * calculator objects.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO
{
	using Base = Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
	using Framework = Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
	using ControlFlowGraph = Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Factory to create analyzers or iterators
	/// </summary>
	internal static class RLOAnalyzerFactory
	{
		/// <summary>
		/// analyzeTarget is only checked against Undef. Any other value gives the same analyzer.
		/// </summary>
		public static Framework.Analyzer.IAnalyzer<RLODefinitionState, Framework.StatementBasedSectionSolution<RLODefinitionState>> CreateAnalyzer(
			ControlFlowGraph.IBlockControlFlowGraph blockControlFlowGraph,
			IEnumerable<Framework.IAnalyzerStatement> statements,
			Base.AnalyzeTarget analyzeTarget )
		{
			if( analyzeTarget == Base.AnalyzeTarget.Undef )
			{
				throw new ArgumentException( "'Undef' is not a valid value", "analyzeTarget" );
			}

			return new Framework.Analyzer.DefaultStatementBasedAnalyzer<RLODefinitionState>(
				blockControlFlowGraph,
				CreatePlusAnalyzerConfig( blockControlFlowGraph, statements ),
				CreateAlrorithm( blockControlFlowGraph ) );
		}

		/// <summary>
		/// An extension method on the analyzed graph. As in CreateAnalyzer, analyzeTarget only
		/// rejects Undef.
		/// </summary>
		public static Framework.AnalysisIterator<RLODefinitionState> CreateIterator(
			this Framework.IAnalyzedBlockControlFlowGraph<Framework.StatementBasedSectionSolution<RLODefinitionState>> analyzedGraph,
			Base.AnalyzeTarget analyzeTarget )
		{
			if( analyzeTarget == Base.AnalyzeTarget.Undef )
			{
				throw new ArgumentException( "'Undef' is not a valid value", "analyzeTarget" );
			}

			// The iterator gets a freshly built provider config, with new calculator instances,
			// not the ones the analyzer used.
			return Framework.AnalysisIterator<RLODefinitionState>.FromGraph( analyzedGraph, PlusIteratorConfig );
		}

		private static Framework.AbstractGenericDataflowAlgorithm<RLODefinitionState, Framework.StatementBasedSectionSolution<RLODefinitionState>> CreateAlrorithm( ControlFlowGraph.IBlockControlFlowGraph blockControlFlowGraph )
		{
			// The algorithm works on the same graph the analyzer and initializer receive.
			return new Framework.GenericForwardDataflowAlgorithm<RLODefinitionState, Framework.StatementBasedSectionSolution<RLODefinitionState>>( blockControlFlowGraph );
		}

		private static Framework.ISectionSolutionInitializer<RLODefinitionState, Framework.StatementBasedSectionSolution<RLODefinitionState>> CreateSectionSolutionInitializer( ControlFlowGraph.IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<Framework.IAnalyzerStatement> statements )
		{
			// The initializer is built for Forward, the direction the algorithm and every
			// calculator here also use.
			return new Framework.DefaultStatementBasedSectionSolutionInitializer<RLODefinitionState, Framework.StatementBasedSectionSolution<RLODefinitionState>>
				( blockControlFlowGraph, statements, Framework.DataflowDirection.Forward );
		}

		private static Framework.Config.IAnalyzerConfig<RLODefinitionState, Framework.StatementBasedSectionSolution<RLODefinitionState>> CreatePlusAnalyzerConfig( ControlFlowGraph.IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<Framework.IAnalyzerStatement> statements )
		{
			// Argument order is FLD, STL, BRIVOBEX calculators, then initializer and meet operator;
			// swapping them mismatches languages.
			return new Base.AnalyzerConfig<RLODefinitionState, Framework.StatementBasedSectionSolution<RLODefinitionState>>(
				FldPlusTfc,
				StlPlusTfc,
				BrivobexPlusTfc,
				CreateSectionSolutionInitializer( blockControlFlowGraph, statements ),
				RLOAnalysisMeetOperator.Meet);
		}

		/// <summary>
		/// A new provider config is built on each read.
		/// </summary>
		private static Framework.Config.IStatementTransferFunctionsProviderConfig<RLODefinitionState> PlusIteratorConfig
		{
			get
			{
				return new Base.StatementTransferFunctionsProviderConfig<RLODefinitionState>(
				FldPlusTfc,
				StlPlusTfc,
				BrivobexPlusTfc );
			}
		}

		#region StartConfiguration

		// Plus
		private static Base.DefaultStatementBasedTransferFunctionCalculator<RLODefinitionState> StlPlusTfc
		{
			get
			{
				// STL uses the base calculator directly, so its section transfer function is the
				// base one. FLD and BRIVOBEX are wrapped in RLOFldPlusTransferFunctionCalculator,
				// whose section result is always Unknown.
				return new Base.DefaultStatementBasedTransferFunctionCalculator<RLODefinitionState>(
				new StlPlusStatementTfc(), Framework.DataflowDirection.Forward );
			}
		}

		private static Base.DefaultStatementBasedTransferFunctionCalculator<RLODefinitionState> FldPlusTfc
		{
			get
			{
				// Each read wraps a new FldPlusStatementTfc, which passes the FLD part to
				// FldRLOInstructionTable.
				return new RLOFldPlusTransferFunctionCalculator( new FldPlusStatementTfc() );
			}
		}

		private static Base.DefaultStatementBasedTransferFunctionCalculator<RLODefinitionState> BrivobexPlusTfc
		{
			get
			{
				// BRIVOBEX statements use a null statement calculator inside the same wrapper, so BRIVOBEX
				// contributes no RLO information here.
				return new RLOFldPlusTransferFunctionCalculator( new Base.NullStatementTransferFunctionCalculator<RLODefinitionState>() );
			}
		}

		#endregion
	}
}
