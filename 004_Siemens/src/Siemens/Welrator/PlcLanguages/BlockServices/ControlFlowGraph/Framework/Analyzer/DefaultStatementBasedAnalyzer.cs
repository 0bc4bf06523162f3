using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;
using Siemens.Welrator.PlcLanguages.BlockServices.Shared;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer
{
	/// <summary>
	/// A dataflow aware analyzer that works on section solutions containing the statements of their sections.
	/// </summary>
	internal class DefaultStatementBasedAnalyzer<TValueSet> : GenericAnalyzer<TValueSet, StatementBasedSectionSolution<TValueSet>>
	{
		/// <summary>
		/// Use this analyzer with a config whose section solution initializer fills in Statements.
		/// Otherwise every section keeps the empty list it was created with.
		/// </summary>
		public DefaultStatementBasedAnalyzer(IBlockControlFlowGraph blockControlFlowGraph, IAnalyzerConfig<TValueSet, StatementBasedSectionSolution<TValueSet>> analyzerConfig,
			AbstractGenericDataflowAlgorithm<TValueSet, StatementBasedSectionSolution<TValueSet>> algorithm)
			: base(blockControlFlowGraph, analyzerConfig, algorithm)
		{
		}
	}

}
