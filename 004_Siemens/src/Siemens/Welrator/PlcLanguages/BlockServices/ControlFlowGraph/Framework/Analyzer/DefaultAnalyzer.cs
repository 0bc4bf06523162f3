using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer
{
	/// <summary>
	/// A default implementation of a dataflow aware analyzer that assumes section solutions independet of control flow statements.
	/// Use this analyzer if possible based on analysis adject, because it has less overhead and doesn't need to collect control flow statements.
	/// </summary>
	internal class DefaultAnalyzer<TValueSet> : GenericAnalyzer<TValueSet, SectionSolution<TValueSet>>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DefaultAnalyzer(IBlockControlFlowGraph blockControlFlowGraph, IAnalyzerConfig<TValueSet, SectionSolution<TValueSet>> analyzerConfig, 
			AbstractGenericDataflowAlgorithm<TValueSet, SectionSolution<TValueSet>> algorithm)
			: base(blockControlFlowGraph, analyzerConfig, algorithm)
		{
		}
	}

}
