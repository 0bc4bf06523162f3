/*
 * Initializes liveness sections for the accumulator-2 variant, seeding each section's walk with
 * the registers already defined at its entry. The register-definition analysis result is handed in
 * at construction. For each inner section, InitializeSectionUseDef finds the section with the same
 * SectionId in that result and turns its In state into a register set. That set becomes the Def of
 * the starting state before the section's transfer functions run, so the register-definition
 * analysis has to be finished before this initializer is used.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Graphs;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Extension;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Graphs.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness
{
  internal class Accu2LivenessSectionSolutionInitializer : AbstractLivenessSectionSolutionInitializer
  {
    /// <summary>
    /// Finished register-definition result; only its sections' SectionId and In are read.
    /// </summary>
    private readonly IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RegisterDefinitionState>> m_RegDefAnalysis;

    public Accu2LivenessSectionSolutionInitializer(IBlockControlFlowGraph blockControlFlowGraph,
                                                   IEnumerable<IAnalyzerStatement> statements, 
                                                   IStatementTransferFunctionsProviderConfig<Mc7RegisterState> statementTransferFunctionsProviderConfig,
                                                   IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RegisterDefinitionState>> regDefAnalysis)
      : base(blockControlFlowGraph,statements, statementTransferFunctionsProviderConfig)
    {
      if (regDefAnalysis == null)
      {
        throw new ArgumentNullException("regDefAnalysis");
      }

      m_RegDefAnalysis = regDefAnalysis;
    }

    protected override void InitializeSectionUseDef(LivenessSectionSolution sectionSolution)
    {
      // The provider is chosen by the section's language, so each section is run through the
      // calculators for its own language.
      IStatementTransferFunctionsProvider<Mc7RegisterState> provider = StatementTransferFunctionsProviderConfig.GetStatementTransferFunctionsProvider(sectionSolution.Language);
      // First throws InvalidOperationException when no definition section has this SectionId, so
      // both analyses must cover the same sections.
      var input = new Mc7RegisterState { Def = m_RegDefAnalysis.Sections.First(regDefSolution => regDefSolution.SectionId == sectionSolution.SectionId).In.ToMc7RegisterSet() };

      IEnumerable<StatementBasedTransferFunctionResult<Mc7RegisterState>> result = provider.GetStatementTransferFunctions(sectionSolution.Statements, input);
      // Only the state after the last statement is kept; if the provider yields no results, State
      // stays as it was.
      StatementBasedTransferFunctionResult<Mc7RegisterState> lastResult = result.LastOrDefault();
      if (lastResult != null)
        sectionSolution.State = lastResult.Result;
    }
  }
}
