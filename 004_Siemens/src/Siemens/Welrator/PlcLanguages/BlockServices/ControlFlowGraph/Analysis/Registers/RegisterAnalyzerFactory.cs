/*
 * Builds the register analyzer for the Plus target out of three delegate factories handed to
 * RegisterAnalyzer. One creates a plain liveness analysis, one a register-definition analysis, and
 * one an accumulator-2 liveness analysis that takes a finished register-definition result. Both
 * liveness variants use a backward dataflow algorithm, the same kinds of FLD and BRIVOBEX
 * calculators and a union meet. They differ only in the STL calculator and the section
 * initializer. The helper properties create fresh calculator objects on every access, so
 * configurations built here do not share calculator instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Graphs;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Extension;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;
using FldPlusStatementTfc = Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness.FldPlusStatementTfc;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers
{
  internal static class RegisterAnalyzerFactory
  {
    #region FACTORY_METHODS

    public static IAnalyzer<Mc7RegisterSet, RegisterAnalyzedSolution> CreateAnalyzer(IBlockControlFlowGraph blockControlFlowGraph,
                                                                                      IEnumerable<IAnalyzerStatement> statements,
                                                                                      AnalyzeTarget analyzeTarget)
    {
      // Only Undef is rejected; every other target leads to the same Plus analyzer.
      if (analyzeTarget == AnalyzeTarget.Undef)
      {
        throw new ArgumentException("'Undef' is not a valid value", "analyzeTarget");
      }

      return CreatePlusAnalyzer(blockControlFlowGraph, statements);
    }

    private static IAnalyzer<Mc7RegisterSet, RegisterAnalyzedSolution> CreatePlusAnalyzer(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements)
    {
      // Materialized once, so all three delegates, which may run later, read the same statements
      // instead of re-enumerating the caller's sequence.
      IAnalyzerStatement[] s = statements.ToArray();
      // The configuration is built from the factory's graph and statements, while the backward
      // algorithm is built for the graph passed to the delegate.
      Func<IBlockControlFlowGraph, IAnalyzer<Mc7RegisterSet, LivenessSectionSolution>> livenessCreatorFn = graph => new GenericAnalyzer<Mc7RegisterSet, LivenessSectionSolution>(graph, CreateNonAccu2PlusAnalyzerConfig(blockControlFlowGraph, s), CreateLivenessAlrorithm(graph));
      // Takes the register-definition result as its second argument, so this analyzer can only be
      // created once that result exists.
      Func<IBlockControlFlowGraph,
        IAnalyzedBlockControlFlowGraph<
        StatementBasedSectionSolution<RegisterDefinitionState>>,
        IAnalyzer<Mc7RegisterSet, LivenessSectionSolution>>
        accu2livenessCreatorFn = (graph, regDefanalyzedGraph) => new GenericAnalyzer<Mc7RegisterSet, LivenessSectionSolution>(graph,
                                                                                                                               CreateAccu2PlusAnalyzerConfig(blockControlFlowGraph, s, regDefanalyzedGraph),
                                                                                                                               CreateLivenessAlrorithm(graph));

      // Register definitions are always analyzed for the Plus target, independent of the target
      // given to CreateAnalyzer.
      Func<IBlockControlFlowGraph, IAnalyzer<
        RegisterDefinitionState,
        StatementBasedSectionSolution<RegisterDefinitionState>>
        > regDefCreatorFn = graph => RegisterDefinitionAnalyzerFactory.CreateAnalyzer(graph, s, AnalyzeTarget.Plus);

      return new RegisterAnalyzer(blockControlFlowGraph, livenessCreatorFn, accu2livenessCreatorFn, regDefCreatorFn);
    }

    private static AbstractGenericDataflowAlgorithm<Mc7RegisterSet, LivenessSectionSolution> CreateLivenessAlrorithm(IBlockControlFlowGraph blockControlFlowGraph)
    {
      // Backward, matching the direction the liveness initializers give their default base setup.
      return new GenericBackwardDataflowAlgorithm<Mc7RegisterSet, LivenessSectionSolution>(blockControlFlowGraph);
    }

    private static IAnalyzerConfig<Mc7RegisterSet,
                            LivenessSectionSolution> CreateNonAccu2PlusAnalyzerConfig(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements)
    {
      // The initializer gets its own provider config built from the same three calculator kinds,
      // so the transfer functions used while initializing match those the analysis uses.
      return new AnalyzerConfig<Mc7RegisterSet, LivenessSectionSolution>(
        FldPlusTfc,
        StlPlusNonAccu2Tfc,
        BrivobexPlusTfc,
        CreateNonAccu2LivenessSectionSolutionInitializer(blockControlFlowGraph, statements, CreateNonAccu2PlusStatementTransferFunctionsProvider()),
        Meet);
    }

    private static IStatementTransferFunctionsProviderConfig<Mc7RegisterState> CreateNonAccu2PlusStatementTransferFunctionsProvider()
    {
      // Non-accumulator-2 STL calculator paired with the FLD and BRIVOBEX ones.
      return new StatementTransferFunctionsProviderConfig<Mc7RegisterState>(FldPlusTfc, StlPlusNonAccu2Tfc, BrivobexPlusTfc);
    }

    private static AbstractLivenessSectionSolutionInitializer CreateNonAccu2LivenessSectionSolutionInitializer(
      IBlockControlFlowGraph blockControlFlowGraph,
      IEnumerable<IAnalyzerStatement> statements,
      IStatementTransferFunctionsProviderConfig<Mc7RegisterState> providerConfig)
    {
      // Starts each section from a fresh state; no register-definition result is involved.
      return new LivenessSectionSolutionInitializer(blockControlFlowGraph, statements, providerConfig);
    }

    private static IAnalyzerConfig<Mc7RegisterSet,
                            LivenessSectionSolution> CreateAccu2PlusAnalyzerConfig(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements,
                                                                                    IAnalyzedBlockControlFlowGraph<
                                                                                      StatementBasedSectionSolution<
                                                                                        RegisterDefinitionState>> regDefAnalyzedGraph)
    {
      // Same as the non-accumulator-2 config except for the STL calculator and the initializer,
      // which also receives the register-definition result.
      return new AnalyzerConfig<Mc7RegisterSet, LivenessSectionSolution>(
        FldPlusTfc,
        StlPlusAccu2Tfc,
        BrivobexPlusTfc,
        CreateAccu2LivenessSectionSolutionInitializer(blockControlFlowGraph, statements, CreateAccu2PlusStatementTransferFunctionsProvider(), regDefAnalyzedGraph),
        Meet);
    }

    private static AbstractLivenessSectionSolutionInitializer CreateAccu2LivenessSectionSolutionInitializer(
      IBlockControlFlowGraph blockControlFlowGraph,
      IEnumerable<IAnalyzerStatement> statements,
      IStatementTransferFunctionsProviderConfig<Mc7RegisterState> providerConfig,
      IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RegisterDefinitionState>> regDefAnalyzedGraph)
    {
      // Seeds each section's walk with the registers the definition analysis reports at that
      // section's entry.
      return new Accu2LivenessSectionSolutionInitializer(blockControlFlowGraph, statements, providerConfig, regDefAnalyzedGraph);
    }

    private static IStatementTransferFunctionsProviderConfig<Mc7RegisterState> CreateAccu2PlusStatementTransferFunctionsProvider()
    {
      return new StatementTransferFunctionsProviderConfig<Mc7RegisterState>(FldPlusTfc, StlPlusAccu2Tfc, BrivobexPlusTfc);
    }

    private static LivenessTfc StlPlusAccu2Tfc
    {
      // A new STL instruction set for the Plus target is created on each access and wrapped in a
      // liveness transfer-function adapter.
      get { return new LivenessTfc(new StlPlusAccu2StatementTfc(STLInstructionFactory.Create(AnalyzeTarget.Plus))); }
    }

    private static LivenessTfc StlPlusNonAccu2Tfc
    {
      get { return new LivenessTfc(new StlPlusNonAccu2StatementTfc(STLInstructionFactory.Create(AnalyzeTarget.Plus))); }
    }

    private static LivenessTfc FldPlusTfc
    {
      // Its calculator reports only RLO as defined for any FLD statement and ignores the incoming
      // state.
      get { return new LivenessTfc(new FldPlusStatementTfc()); }
    }

    /// <summary>
    /// BRIVOBEX sections get a calculator from the Null family, so no BRIVOBEX statement contributes uses or
    /// definitions here.
    /// </summary>
    private static LivenessTfc BrivobexPlusTfc
    {
      get { return new LivenessTfc(new NullStatementTransferFunctionCalculator<Mc7RegisterState>()); }
    }

    /// <summary>
    /// Union of what is already live at this section's exit and what is live at the successor's
    /// entry, so a register live into a successor becomes live out of this section. For example,
    /// with Out holding RLO and the successor's In empty, the result still holds RLO.
    /// </summary>
    private static Mc7RegisterSet Meet(StatementBasedSectionSolution<Mc7RegisterSet> sectionToCalculate, StatementBasedSectionSolution<Mc7RegisterSet> successorSection)
    {
      return sectionToCalculate.Out | successorSection.In;
    }

    #endregion FACTORY_METHODS
  }
}
