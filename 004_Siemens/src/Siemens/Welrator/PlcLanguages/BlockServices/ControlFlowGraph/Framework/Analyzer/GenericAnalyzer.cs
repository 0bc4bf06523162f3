using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer
{
	/// <summary>
	/// Generic analyzer implementation that can be used to generate dataflow analysis given a BlockControlFlowGraph and an <see cref="IAnalyzerConfig{TValueSet, TSolution}"/>
	/// </summary>
	/// <typeparam name="TValueSet">Data type the analysis is performed on. Nodes are annotated with instances of this kind of data.</typeparam>
	/// <typeparam name="TSolution">Kind of result you get as analysis output. Node are annotated after analysis completed with an instance of this kind of data.</typeparam>
	/// <remarks>
	/// This implementation makes no use of the collection of statements contained in SectionSolutions <see cref="IStatementBasedSectionSolution{TValueSet}"/>
	/// </remarks>
	internal class GenericAnalyzer<TValueSet, TSolution>
		: IAnalyzer<TValueSet, TSolution> 
		where TSolution : class, ISectionSolution<TValueSet>, new()
	{		
		public GenericAnalyzer(IBlockControlFlowGraph blockControlFlowGraph, IAnalyzerConfig<TValueSet, TSolution> analyzerConfig, 
			AbstractGenericDataflowAlgorithm<TValueSet, TSolution> algorithm)
		{
			if (blockControlFlowGraph == null)
			{
				throw new ArgumentNullException(nameof(blockControlFlowGraph));
			}

			if (analyzerConfig == null)
			{
				throw new ArgumentNullException(nameof(analyzerConfig));
			}

			if (algorithm == null)
			{
				throw new ArgumentNullException(nameof(algorithm));
			}

			m_BlockControlFlowGraph = blockControlFlowGraph;
			m_AnalyzerConfig = analyzerConfig;
			m_Algorithm = algorithm;
		}

		/// <summary>
		/// The block control flow graph the analysis is performed on.
		/// </summary>
		public IBlockControlFlowGraph BlockControlFlowGraph => m_BlockControlFlowGraph;

		public IAnalyzerConfig<TValueSet, TSolution> Config => m_AnalyzerConfig;

		public AbstractGenericDataflowAlgorithm<TValueSet, TSolution> Algorithm => m_Algorithm;		

		/// <summary>
		/// Based on given values and settings the analysis is performed and returns an analyzed control flow graph.
		/// </summary>
		/// <param name="vBorder">Initial value. Usually this can be a entry state or and exit state, depending on dataflow direction.</param>
		/// <returns>an analyzed control flow graph annotating the block control flow graph <see cref="BlockControlFlowGraph"/></returns>
		public IAnalyzedBlockControlFlowGraph<TSolution> Analyze(TValueSet vBorder)
		{
			// Each call rebuilds and reinitializes all section solutions, so no results carry over
			// from an earlier Analyze call.
			CreateSectionSolutions();
			InitializeSectionSolutions(vBorder);
			m_Algorithm.Solve(m_SectionSolutions, m_AnalyzerConfig.MeetOperator, SectionLanguageAwareTransferFunction);
			var analyzedSections = m_SectionSolutions.Values;
			return new AnalyzedBlockControlFlowGraph<TValueSet, TSolution>(m_BlockControlFlowGraph, analyzedSections);
		}

		private void CreateSectionSolutions()
		{
			// ToDictionary throws if two sections share a SectionId, so SectionId must be unique
			// within the graph.
			m_SectionSolutions = BlockControlFlowGraph.Sections.ToDictionary(key => key.SectionId,
				value =>
			{
				var newSectionSolution = new TSolution();
				newSectionSolution.CompileUnitSection = value;
				return newSectionSolution;
			});
		}

		private void InitializeSectionSolutions(TValueSet vBorder)
		{
			var sectionSolutionInitializer = Config.SectionSolutionInitializer;
			// Every solution is initialized before Solve starts, because the meet reads
			// neighbouring solutions in any order.
			foreach (var sectionSolution in m_SectionSolutions.Values)
			{
				sectionSolutionInitializer.InitializeSectionSolution(sectionSolution, vBorder);
			}
		}

		private TValueSet SectionLanguageAwareTransferFunction(TSolution sectionSolution)
		{
			// The transfer function is chosen per section from the language of that section.
			var sectionLanguage = sectionSolution.CompileUnitSection.Language;
			return m_AnalyzerConfig.GetTransferFunctionCalculator(sectionLanguage).CalculateSectionTransferFunction(sectionSolution);			
		}
		
		private readonly IBlockControlFlowGraph m_BlockControlFlowGraph;
		private readonly IAnalyzerConfig<TValueSet, TSolution> m_AnalyzerConfig;
		private readonly AbstractGenericDataflowAlgorithm<TValueSet, TSolution> m_Algorithm;

		private IDictionary<int, TSolution> m_SectionSolutions;
	}
}
