/*
 * Builds the forward dataflow analyzer and the result iterator for the NFL Plus definition
 * analysis, in which each block section carries one DefinitionState. CreateAnalyzer combines a
 * forward algorithm, a section initializer over the given statements and a config that holds one
 * transfer function calculator per language plus an OR-based meet operator. CreateIterator walks a
 * graph that has already been analyzed, using a calculator set built in the same way. The
 * calculator properties construct new objects on each access, so the analyzer and the iterator
 * never share calculator instances.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Nfl
{
    internal static class NflAnalyzerFactory
    {
        
        #region Public methods

        /// <summary>
        /// Factory method to create an iterator for definition analysis.
        /// </summary>
        /// <param name="analyzedGraph">graph which has been analyzed and provides the analysis results</param>
        /// <param name="analyzeTarget">analyzer output language</param>
        /// <returns>the created analysis iterator</returns>
        public static AnalysisIterator<DefinitionState> CreateIterator(this IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<DefinitionState>> analyzedGraph,
            AnalyzeTarget analyzeTarget)
        {
            // Undef is rejected before any graph work. The iterator gets the same FLD, STL,
            // BRIVOBEX calculator set that the analyzer config uses, so its per-statement results
            // follow the same transfer rules.
            if (analyzeTarget == AnalyzeTarget.Undef) throw new ArgumentException("'Undef' is not a valid value", "analyzeTarget");
            return AnalysisIterator<DefinitionState>.FromGraph(analyzedGraph, PlusIteratorConfig);
        }

        public static IAnalyzer<DefinitionState, StatementBasedSectionSolution<DefinitionState>> CreateAnalyzer(
            IBlockControlFlowGraph blockControlFlowGraph,
            IEnumerable<IAnalyzerStatement> statements, AnalyzeTarget analyzeTarget)
        {
            if (analyzeTarget == AnalyzeTarget.Undef) throw new ArgumentException("'Undef' is not a valid value", "analyzeTarget");

            // Config, algorithm and initializer are all built against the same
            // blockControlFlowGraph. The statements reach only the section solution initializer
            // inside the config.
            return new DefaultStatementBasedAnalyzer<DefinitionState>(blockControlFlowGraph,
                CreatePlusAnalyzerConfig(blockControlFlowGraph, statements), CreateAlgorithm(blockControlFlowGraph));
        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// A forward algorithm matches the Forward direction given to the section initializer, to
        /// the STL wrapper and, through its base constructor, to
        /// NflFldPlusTransferFunctionCalculator. Facts flow from a section's predecessors into its
        /// In value through MeetOperator.
        /// </summary>
        private static AbstractGenericDataflowAlgorithm<DefinitionState, StatementBasedSectionSolution<DefinitionState>>
        CreateAlgorithm(IBlockControlFlowGraph blockControlFlowGraph)
        {
            return new GenericForwardDataflowAlgorithm<DefinitionState, StatementBasedSectionSolution<DefinitionState>>(
                blockControlFlowGraph);
        }

        private static ISectionSolutionInitializer<DefinitionState, StatementBasedSectionSolution<DefinitionState>>
            CreateSectionSolutionInitializer(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements)
        {
            return new DefaultStatementBasedSectionSolutionInitializer<DefinitionState, StatementBasedSectionSolution<DefinitionState>>(blockControlFlowGraph, statements, DataflowDirection.Forward);
        }

        private static IAnalyzerConfig<DefinitionState, StatementBasedSectionSolution<DefinitionState>>
            CreatePlusAnalyzerConfig(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements)
        {
            // The constructor takes its arguments in the order FLD, STL, BRIVOBEX. Swapping two of them
            // would route statements to the wrong language handler.
            return new AnalyzerConfig<DefinitionState, StatementBasedSectionSolution<DefinitionState>>(FldPlusTfc, StlPlusTfc, BrivobexPlusTfc,
                    CreateSectionSolutionInitializer(blockControlFlowGraph, statements),
                    new MeetOperator<DefinitionState, StatementBasedSectionSolution<DefinitionState>>(MeetOperator));
        }

        /// <summary>
        /// Each read returns a new provider config with newly built calculators.
        /// </summary>
        private static IStatementTransferFunctionsProviderConfig<DefinitionState> PlusIteratorConfig
        {
            get
            {
                // The calculator order FLD, STL, BRIVOBEX matches the analyzer config above.
                return new StatementTransferFunctionsProviderConfig<DefinitionState>(FldPlusTfc, StlPlusTfc, BrivobexPlusTfc);
            }
        }

        /// <summary>
        /// STL uses the plain default wrapper. Its section transfer function is therefore the base
        /// class behaviour, not the fixed Undefined of the FLD and BRIVOBEX wrappers.
        /// </summary>
        private static DefaultStatementBasedTransferFunctionCalculator<DefinitionState> StlPlusTfc
        {
            get
            {
                return new DefaultStatementBasedTransferFunctionCalculator<DefinitionState>(
                    new StlPlusStatementTfc(STLInstructionFactory.Create(AnalyzeTarget.Plus)),
                    DataflowDirection.Forward);
            }
        }

        /// <summary>
        /// FLD statements go through FldPlusStatementTfc with the Plus FLD instruction set. That
        /// calculator is wrapped in NflFldPlusTransferFunctionCalculator, whose
        /// CalculateSectionTransferFunction returns Undefined whatever the section solution holds.
        /// </summary>
        private static DefaultStatementBasedTransferFunctionCalculator<DefinitionState> FldPlusTfc
        {
            get
            {
                return new NflFldPlusTransferFunctionCalculator(new FldPlusStatementTfc(FLDInstructionFactory.Create(AnalyzeTarget.Plus)));
            }
        }

        private static DefaultStatementBasedTransferFunctionCalculator<DefinitionState> BrivobexPlusTfc
        {
            get
            {
                // BRIVOBEX statements have no per-statement effect. Their section result is also fixed
                // at Undefined, through the same wrapper.
                return new NflFldPlusTransferFunctionCalculator(new NullStatementTransferFunctionCalculator<DefinitionState>());
            }
        }

        /// <summary>
        /// Merges a predecessor's Out into the section's In with a bitwise OR, stores the result
        /// back into In and returns it. When this is called once per predecessor, In builds up
        /// across all of them. The order of predecessors does not matter, and merging the same
        /// predecessor twice changes nothing.
        /// </summary>
        private static DefinitionState MeetOperator(StatementBasedSectionSolution<DefinitionState> solutionToCalculate,
            StatementBasedSectionSolution<DefinitionState> predecessorSolution)
        {
            return solutionToCalculate.In = solutionToCalculate.In | predecessorSolution.Out;
        }

        #endregion
    }
}
