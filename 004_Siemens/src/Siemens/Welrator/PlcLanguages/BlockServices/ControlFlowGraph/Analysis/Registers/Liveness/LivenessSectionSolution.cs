/*
 * Extends a statement-based section solution over MC7 register sets with a State that the liveness
 * initializers fill with the state after the last statement.
 */
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness
{
  internal class LivenessSectionSolution : StatementBasedSectionSolution<Mc7RegisterSet>
  {
    public Mc7RegisterState State { get; set; }
  }
}
