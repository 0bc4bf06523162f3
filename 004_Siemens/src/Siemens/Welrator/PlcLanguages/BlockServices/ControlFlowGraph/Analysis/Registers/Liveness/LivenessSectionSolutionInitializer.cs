/*
 * Initializes liveness sections for the variant without accumulator-2 tracking. It relies on the
 * abstract base for the backward default setup and for skipping the entry and exit sections. For
 * each inner section it runs the language's statement transfer functions from a freshly
 * constructed state and stores the state after the last statement in the section's State. Unlike
 * the accumulator-2 initializer, it needs no register-definition result.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Graphs;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Graphs.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness
{
  internal class LivenessSectionSolutionInitializer : AbstractLivenessSectionSolutionInitializer
  {
    public LivenessSectionSolutionInitializer(IBlockControlFlowGraph blockControlFlowGraph,
                                              IEnumerable<IAnalyzerStatement> statements, 
                                              IStatementTransferFunctionsProviderConfig<Mc7RegisterState> statementTransferFunctionsProviderConfig)
      : base(blockControlFlowGraph,statements, statementTransferFunctionsProviderConfig)
    {
    }

    protected override void InitializeSectionUseDef(LivenessSectionSolution sectionSolution)
    {
      IStatementTransferFunctionsProvider<Mc7RegisterState> provider = StatementTransferFunctionsProviderConfig.GetStatementTransferFunctionsProvider(sectionSolution.Language);
      // Starts from a freshly constructed state rather than from the registers defined at section
      // entry, so each section is summarized on its own.
      var result = provider.GetStatementTransferFunctions(sectionSolution.Statements, new Mc7RegisterState());
      // If the provider yields nothing, State is left unchanged.
      StatementBasedTransferFunctionResult<Mc7RegisterState> lastResult = result.LastOrDefault();
      if (lastResult != null)
        sectionSolution.State = lastResult.Result;
    }
  }
}
