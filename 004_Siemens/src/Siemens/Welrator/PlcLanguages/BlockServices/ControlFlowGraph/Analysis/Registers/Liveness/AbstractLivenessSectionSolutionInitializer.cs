/*
 * Prepares per-section solutions for a backward liveness analysis over MC7 register sets. The
 * constructor wraps a default statement-based initializer that is fixed to the backward direction.
 * InitializeSectionSolution first lets that initializer set up the section with the border value.
 * Then, for sections that are neither the entry nor the exit, it calls the subclass hook
 * InitializeSectionUseDef to compute the section's transfer-function state. Subclasses reach the
 * per-language statement transfer functions through the exposed provider config.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Extension;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Graphs.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness
{
  internal abstract class AbstractLivenessSectionSolutionInitializer : ISectionSolutionInitializer<Mc7RegisterSet, LivenessSectionSolution>
  {
    /// <summary>
    /// Supplies, for each section language, the provider whose transfer functions subclasses run
    /// over a section's statements.
    /// </summary>
    private readonly IStatementTransferFunctionsProviderConfig<Mc7RegisterState> m_StatementTransferFunctionsProviderConfig;
    /// <summary>
    /// Does the generic setup; the direction is fixed to backward here, so every liveness
    /// initializer built on this class shares it.
    /// </summary>
    private readonly ISectionSolutionInitializer<Mc7RegisterSet, LivenessSectionSolution> m_BaseInitializer;

    /// <summary>
    /// Called only for sections that are neither entry nor exit, after the base setup; the shown
    /// implementations store their result in the section's State.
    /// </summary>
    protected abstract void InitializeSectionUseDef(LivenessSectionSolution sectionSolution);

    protected AbstractLivenessSectionSolutionInitializer(IBlockControlFlowGraph blockControlFlowGraph,
                                                         IEnumerable<IAnalyzerStatement> statements,
                                                         IStatementTransferFunctionsProviderConfig<Mc7RegisterState> statementTransferFunctionsProviderConfig)
    {
      // Only the config is checked here; the graph and statements go straight to the default
      // initializer.
      if (statementTransferFunctionsProviderConfig == null)
      {
        throw new ArgumentNullException("statementTransferFunctionsProviderConfig");
      }

      m_StatementTransferFunctionsProviderConfig = statementTransferFunctionsProviderConfig;
      m_BaseInitializer = new DefaultStatementBasedSectionSolutionInitializer<Mc7RegisterSet,LivenessSectionSolution>(blockControlFlowGraph,statements,DataflowDirection.Backward);
    }

    public IStatementTransferFunctionsProviderConfig<Mc7RegisterState> StatementTransferFunctionsProviderConfig
    {
      get { return m_StatementTransferFunctionsProviderConfig; }
    }

    public void InitializeSectionSolution(LivenessSectionSolution sectionSolution, Mc7RegisterSet vBorder)
    {
      m_BaseInitializer.InitializeSectionSolution(sectionSolution, vBorder);

      if (sectionSolution == null)
      {
        throw new ArgumentNullException("sectionSolution");
      }

      // Entry and exit sections keep only what the base initializer gave them.
      if (!sectionSolution.IsEntrySection && !sectionSolution.IsExitSection)
      {
        InitializeSectionUseDef(sectionSolution);
      }
    }
  }
}
