/*
 * Runs RLO and NFL register analyses on one block over two control flow graphs and caches a
 * per-statement result of each for later lookup. The constructor does all the work in order: it
 * fetches the statement provider and graph factory, builds a graph, analyzes it, then builds and
 * analyzes the second graph. It walks the paired RLO and NFL results for each graph and stores
 * them in four dictionaries keyed by UniqueStatementId. Only code-relevant STL statements are
 * stored. The four getters only read these dictionaries and never rerun an analysis.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Diagnostics;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Validation;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Extensions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Nfl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Extensions;
using Siemens.Welrator.PlcLanguages.BlockServices.Internal.Extensions;
using Siemens.Welrator.PlcLanguages.Common.Tools;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions
{
    /// <summary>
    /// Immutable after construction. Every result is computed in the constructor, so a block
    /// changed later is not reflected.
    /// </summary>
    internal class RegisterAnalysisResultsProvider : IRegisterAnalysisResultsProvider
    {
        private readonly IBlock m_Block;

        /// <summary>
        /// Built with complete jump analysis and with unreachable code removed, so statements the
        /// graph drops get no entry in the linear dictionaries.
        /// </summary>
        private readonly IBlockControlFlowGraph m_graph;
        /// <summary>
        /// Built with jumps to labels only and no unreachable-code analysis. It backs the NonLinear
        /// dictionaries and getters.
        /// </summary>
        private readonly IBlockControlFlowGraph m_graphNonLinear;
        private readonly IStatementProvider m_StatementProvider;
        private readonly IControlFlowGraphFactory m_ControlFlowGraphFactory;

        /// <summary>
        /// The four dictionaries are filled only in the constructor, one pair per graph, with the
        /// same key type. A statement present in one pair may be missing from the other if the
        /// graphs differ.
        /// </summary>
        private readonly IDictionary<UniqueStatementId, RLODefinitionState> m_statementRLOStates;
        private readonly IDictionary<UniqueStatementId, DefinitionState> m_statementNFLStates;
        private readonly IDictionary<UniqueStatementId, RLODefinitionState> m_statementRLOStatesNonLinear;
        private readonly IDictionary<UniqueStatementId, DefinitionState> m_statementNFLStatesNonLinear;

        public RegisterAnalysisResultsProvider(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Each missing service or context fails fast with an exception, so a constructed
            // instance always holds both graphs and all four result maps.
            var compileContext = block.GetLanguageService<ICompileContext>();

            if (compileContext == null)
            {
                throw new ArgumentException("Could not retrieve compile context from Code Block blockProxy!");
            }

            var blockCompileAnalysisService = compileContext.GetService<IBlockAnalysisCompileContextService>();
            if (blockCompileAnalysisService == null)
            {
                throw new ArgumentException(
                    "Could not retrieve IBlockAnalysisCompileContextService context from CompileContext!"
                );
            }

            m_Block = block;

            // Both must be assigned before the graph and analysis helpers below run, because those
            // helpers read these fields.
            m_StatementProvider = blockCompileAnalysisService.GetStatementProvider();
            m_ControlFlowGraphFactory = blockCompileAnalysisService.GetControlFlowGraphFactory();

            // The order matters because GetRLORegisterAnalysis and GetNflRegisterAnalysis read
            // m_graph. Calling them before this assignment would analyze a null graph.
            m_graph = CreateControlFlowGraph();
            var rloResult = GetRLORegisterAnalysis();
            var nflResult = GetNflRegisterAnalysis();

            // Assigned before the NonLinear analyses for the same reason, since they read
            // m_graphNonLinear.
            m_graphNonLinear = CreateControlFlowGraphNonLinear();
            var rloResultNonLinear = GetRLORegisterAnalysisNonLinear();
            var nflResultNonLinear = GetNflRegisterAnalysisNonLinear();

            m_statementRLOStates = new Dictionary<UniqueStatementId, RLODefinitionState>();
            m_statementNFLStates = new Dictionary<UniqueStatementId, DefinitionState>();
            m_statementRLOStatesNonLinear = new Dictionary<UniqueStatementId, RLODefinitionState>();
            m_statementNFLStatesNonLinear = new Dictionary<UniqueStatementId, DefinitionState>();

            // Combines the NFL and RLO iterators so that one MoveNext advances both. GetCurrent<T>
            // then picks the current result of the iterator whose state type is T.
            var statementRegisterResultEnumerator = new CompositeAnalysisResultEnumerator()
                                                    .Add(
                                                        NflAnalyzerFactory.CreateIterator(
                                                            nflResult,
                                                            AnalyzeTarget.Plus
                                                        )
                                                    )
                                                    .Add(
                                                        RLOAnalyzerFactory.CreateIterator(
                                                            rloResult,
                                                            AnalyzeTarget.Plus
                                                        )
                                                    );

            while (statementRegisterResultEnumerator.MoveNext())
            {
                var currentRLOResult
                    = statementRegisterResultEnumerator.GetCurrent<RLODefinitionState>();
                var currentNFLResult
                    = statementRegisterResultEnumerator.GetCurrent<DefinitionState>();

                // The statement is read from the RLO result only, and both results are stored
                // under this one key.
                var statement = currentRLOResult.Statement;
                // Skips statements that are not code-relevant or not STL, so lookups for those
                // statements return the default value.
                if (!statement.IsCodeRelevant || statement.Language != SectionLanguage.Stl)
                {
                    continue;
                }

                // The key wraps the statement's STL-specific representation, the same key type the
                // getters take.
                var uniqueStatement = new UniqueStatementId(
                    statement.GetLanguageSpecificRepresentation<IAwlStatement>()
                );

                var rloState = currentRLOResult.PreviousTransferFunctionResult;
                // The indexer overwrites an existing entry, so if two results map to the same
                // UniqueStatementId, the last one enumerated wins.
                m_statementRLOStates[uniqueStatement] = rloState;

                var nflState = currentNFLResult.PreviousTransferFunctionResult;
                m_statementNFLStates[uniqueStatement] = nflState;
            }

            // Same pairing and filtering as the loop above, but over the results from the
            // labels-only graph, written into the NonLinear dictionaries.
            var statementRegisterResultEnumeratorNonLinear = new CompositeAnalysisResultEnumerator()
                                                             .Add(
                                                                 NflAnalyzerFactory.CreateIterator(
                                                                     nflResultNonLinear,
                                                                     AnalyzeTarget.Plus
                                                                 )
                                                             )
                                                             .Add(
                                                                 RLOAnalyzerFactory.CreateIterator(
                                                                     rloResultNonLinear,
                                                                     AnalyzeTarget.Plus
                                                                 )
                                                             );

            while (statementRegisterResultEnumeratorNonLinear.MoveNext())
            {
                var currentRLOResult = statementRegisterResultEnumeratorNonLinear.GetCurrent<RLODefinitionState>();
                var currentNFLResult = statementRegisterResultEnumeratorNonLinear.GetCurrent<DefinitionState>();

                var statement = currentRLOResult.Statement;
                if (!statement.IsCodeRelevant || statement.Language != SectionLanguage.Stl)
                {
                    continue;
                }

                var uniqueStatement = new UniqueStatementId(
                    statement.GetLanguageSpecificRepresentation<IAwlStatement>()
                );

                var rloState = currentRLOResult.PreviousTransferFunctionResult;
                m_statementRLOStatesNonLinear[uniqueStatement] = rloState;

                var nflState = currentNFLResult.PreviousTransferFunctionResult;
                m_statementNFLStatesNonLinear[uniqueStatement] = nflState;
            }
        }

        /// <summary>
        /// Returns the default value of RLODefinitionState when the statement has no entry, for
        /// example a non-STL statement or one removed as unreachable. TryGetValue's result is
        /// ignored.
        /// </summary>
        public RLODefinitionState GetRLOState(UniqueStatementId statement)
        {
            m_statementRLOStates.TryGetValue(statement, out var state);

            return state;
        }

        /// <summary>
        /// Same lookup as GetRLOState over the NFL map. A missing statement yields the default of
        /// DefinitionState, not DefinitionState.Undefined unless they coincide.
        /// </summary>
        public DefinitionState GetNFLState(UniqueStatementId statement)
        {
            m_statementNFLStates.TryGetValue(statement, out var state);

            return state;
        }

        /// <summary>
        /// Reads the map built from the labels-only graph. A missing key returns the default value.
        /// </summary>
        public RLODefinitionState GetRLOStateNonLinear(UniqueStatementId statement)
        {
            m_statementRLOStatesNonLinear.TryGetValue(statement, out var state);

            return state;
        }

        public DefinitionState GetNFLStateNonLinear(UniqueStatementId statement)
        {
            m_statementNFLStatesNonLinear.TryGetValue(statement, out var state);

            return state;
        }

        private IBlockControlFlowGraph CreateControlFlowGraph()
        {
            return m_ControlFlowGraphFactory.CreateGraphCompleteJumpAnalysis(
                UnreachableCodeAnalysis.Remove
            );
        }

        private IBlockControlFlowGraph CreateControlFlowGraphNonLinear()
        {
            return m_ControlFlowGraphFactory.CreateGraphJumpsToLabelsOnly(
                UnreachableCodeAnalysis.None
            );
        }

        private IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RLODefinitionState>>
        GetRLORegisterAnalysis()
        {
            // Statements are fetched again for each of the four analyses, each time through the
            // same statement provider.
            var statements = m_Block.GetStatements(m_StatementProvider);
            var analyzer
                = RLOAnalyzerFactory.CreateAnalyzer(m_graph, statements, AnalyzeTarget.Plus);
            // RLODefinitionState.Unchanged is the initial state handed to the analysis.
            var result = analyzer.Analyze(RLODefinitionState.Unchanged);

            return result;
        }

        private IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RLODefinitionState>>
        GetRLORegisterAnalysisNonLinear()
        {
            var statements = m_Block.GetStatements(m_StatementProvider);
            var analyzer
                = RLOAnalyzerFactory.CreateAnalyzer(m_graphNonLinear, statements, AnalyzeTarget.Plus);
            var result = analyzer.Analyze(RLODefinitionState.Unchanged);

            return result;
        }

        private IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<DefinitionState>>
        GetNflRegisterAnalysis()
        {
            var statements = m_Block.GetStatements(m_StatementProvider);
            var analyzer
                = NflAnalyzerFactory.CreateAnalyzer(m_graph, statements, AnalyzeTarget.Plus);

            // The NFL analysis starts from DefinitionState.Undefined rather than an Unchanged
            // state as the RLO analysis does.
            return analyzer.Analyze(DefinitionState.Undefined);
        }

        private IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<DefinitionState>>
        GetNflRegisterAnalysisNonLinear()
        {
            var statements = m_Block.GetStatements(m_StatementProvider);
            // Matches GetNflRegisterAnalysis except that it runs on the labels-only graph.
            var analyzer
                = NflAnalyzerFactory.CreateAnalyzer(m_graphNonLinear, statements, AnalyzeTarget.Plus);

            return analyzer.Analyze(DefinitionState.Undefined);
        }
    }
}
