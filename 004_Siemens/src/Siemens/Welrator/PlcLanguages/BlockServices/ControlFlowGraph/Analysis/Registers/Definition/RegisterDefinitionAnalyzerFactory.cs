/*
 * Builds the forward dataflow analyzer and the matching iterator that track which registers are
 * defined across a block's control flow graph. The AnalyzeTarget value picks the whole setup: Plus
 * gets the Plus transfer calculators and the meet operator that accounts for language changes,
 * while Stl and Fld share the classic calculators and the plain meet. The public overloads either
 * build a full configuration from the target or accept a ready-made one, and every piece
 * (algorithm, initializer, calculators) is set to DataflowDirection.Forward so they agree on
 * direction. Any other target value throws InvalidEnumArgumentException.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
   internal static class RegisterDefinitionAnalyzerFactory
   {
      /// <summary>
      /// Convenience overload that derives the meet operator, the transfer calculators and the
      /// initializer from the target and then delegates to the config-based overload.
      /// </summary>
      public static IAnalyzer<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>> CreateAnalyzer(IBlockControlFlowGraph blockControlFlowGraph,
         IEnumerable<IAnalyzerStatement> statements,
         AnalyzeTarget analyzeTarget)
      {
         return CreateAnalyzer(blockControlFlowGraph, CreateAnalyzerConfig(blockControlFlowGraph, statements, analyzeTarget));
      }

      /// <summary>
      /// Uses the caller's configuration as given; only the algorithm is fixed here, and it is
      /// always the generic forward algorithm over the same graph.
      /// </summary>
      public static IAnalyzer<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>> CreateAnalyzer(IBlockControlFlowGraph blockControlFlowGraph,
         IAnalyzerConfig<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>> analyzerConfig)
      {
         return new DefaultStatementBasedAnalyzer<RegisterDefinitionState>(blockControlFlowGraph, analyzerConfig, CreateAlgorithm(blockControlFlowGraph));
      }

      /// <summary>
      /// Extension for walking an already analyzed graph; it gets fresh transfer calculators for
      /// the same target but no meet operator or initializer, so the target should match the one
      /// the graph was analyzed with.
      /// </summary>
      public static AnalysisIterator<RegisterDefinitionState> CreateIterator(this IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RegisterDefinitionState>> analyzedGraph, AnalyzeTarget analyzeTarget)
      {
         return AnalysisIterator<RegisterDefinitionState>.FromGraph(analyzedGraph, CreateIteratorConfig(analyzeTarget));
      }

      private static AbstractGenericDataflowAlgorithm<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>> CreateAlgorithm(IBlockControlFlowGraph blockControlFlowGraph)
      {
         return new GenericForwardDataflowAlgorithm<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>>(blockControlFlowGraph);
      }

      /// <summary>
      /// The initializer is created forward, matching the forward algorithm; a mismatched direction
      /// would seed the wrong ends of the sections.
      /// </summary>
      private static ISectionSolutionInitializer<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>> CreateSectionSolutionInitializer(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements)
      {
         return new DefaultStatementBasedSectionSolutionInitializer<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>>(blockControlFlowGraph, statements, DataflowDirection.Forward);
      }

      private static IAnalyzerConfig<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>> CreateAnalyzerConfig(IBlockControlFlowGraph blockControlFlowGraph,
         IEnumerable<IAnalyzerStatement> statements,
         AnalyzeTarget analyzeTarget)
      {
         MeetOperator<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>> meetOperator;

         // Plus, Stl and Fld are the only accepted targets here and in both calculator factories.
         switch (analyzeTarget)
         {
            // Plus sections can mix STL and FLD, so this meet resets RLO when the predecessor is
            // in the other language.
            case AnalyzeTarget.Plus:
               meetOperator = RegisterDefinitionStateMeetOperator.Meet;
               break;

            // Stl and Fld fall through to the same classic meet, which only combines states.
            case AnalyzeTarget.Stl:
            case AnalyzeTarget.Fld:
               meetOperator = RegisterDefinitionStateMeetOperator.MeetClassic;
               break;

            default:
               throw new InvalidEnumArgumentException(nameof(analyzeTarget), (int)analyzeTarget, typeof(AnalyzeTarget));
         }

         // FLD, STL and BRIVOBEX calculators are passed in this positional order and must follow the
         // constructor's parameter order.
         return new AnalyzerConfig<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>>(CreateFldTfc(analyzeTarget),
                                                                                                                    CreateStlTfc(analyzeTarget),
                                                                                                                    BrivobexTfc,
                                                                                                                    CreateSectionSolutionInitializer(blockControlFlowGraph, statements),
                                                                                                                    meetOperator: meetOperator);
      }

      /// <summary>
      /// Reuses the same calculator factories as the analyzer config, so analysis and iteration
      /// apply identical transfer functions for a given target.
      /// </summary>
      private static IStatementTransferFunctionsProviderConfig<RegisterDefinitionState> CreateIteratorConfig(AnalyzeTarget analyzeTarget)
      {
         return new StatementTransferFunctionsProviderConfig<RegisterDefinitionState>(CreateFldTfc(analyzeTarget), CreateStlTfc(analyzeTarget), BrivobexTfc);
      }

      /// <summary>
      /// The instruction factory gets the same target, so the Plus or classic statement calculator
      /// is paired with matching STL instruction definitions.
      /// </summary>
      private static DefaultStatementBasedTransferFunctionCalculator<RegisterDefinitionState> CreateStlTfc(AnalyzeTarget analyzeTarget)
      {
         IStatementTransferFunctionCalculator<RegisterDefinitionState> transferFunctionCalculator;

         switch (analyzeTarget)
         {
            case AnalyzeTarget.Plus:
               transferFunctionCalculator = new StlPlusStatementTfc(STLInstructionFactory.Create(analyzeTarget));
               break;

            case AnalyzeTarget.Stl:
            case AnalyzeTarget.Fld:
               transferFunctionCalculator = new StlClassicStatementTfc(STLInstructionFactory.Create(analyzeTarget));
               break;

            default:
               throw new InvalidEnumArgumentException(nameof(analyzeTarget), (int)analyzeTarget, typeof(AnalyzeTarget));
         }

         // The language-specific calculator is wrapped so statements are processed in forward
         // order.
         return new DefaultStatementBasedTransferFunctionCalculator<RegisterDefinitionState>(transferFunctionCalculator, DataflowDirection.Forward);
      }

      /// <summary>
      /// Mirrors the STL factory for FLD statements: Plus gets the Plus calculator, Stl and Fld
      /// both get the classic one.
      /// </summary>
      private static DefaultStatementBasedTransferFunctionCalculator<RegisterDefinitionState> CreateFldTfc(AnalyzeTarget analyzeTarget)
      {
         IStatementTransferFunctionCalculator<RegisterDefinitionState> transferFunctionCalculator;

         switch (analyzeTarget)
         {
            case AnalyzeTarget.Plus:
               transferFunctionCalculator = new FldPlusStatementTfc(FLDInstructionFactory.Create(analyzeTarget));
               break;

            case AnalyzeTarget.Stl:
            case AnalyzeTarget.Fld:
               transferFunctionCalculator = new FldClassicStatementTfc(FLDInstructionFactory.Create(analyzeTarget));
               break;

            default:
               throw new InvalidEnumArgumentException(nameof(analyzeTarget), (int)analyzeTarget, typeof(AnalyzeTarget));
         }

         return new DefaultStatementBasedTransferFunctionCalculator<RegisterDefinitionState>(transferFunctionCalculator, DataflowDirection.Forward);
      }

      /// <summary>
      /// Each access builds a new wrapper around a null calculator, so BRIVOBEX statements get no
      /// register-specific transfer function.
      /// </summary>
      [ExcludeFromCodeCoverage]
      private static DefaultStatementBasedTransferFunctionCalculator<RegisterDefinitionState> BrivobexTfc
      {
         get
         {
            // BRIVOBEX is currently unsupported.
            IStatementTransferFunctionCalculator<RegisterDefinitionState> brivobexTfc = new NullStatementTransferFunctionCalculator<RegisterDefinitionState>();
            return new DefaultStatementBasedTransferFunctionCalculator<RegisterDefinitionState>(brivobexTfc, DataflowDirection.Forward);
         }
      }
   }
}
