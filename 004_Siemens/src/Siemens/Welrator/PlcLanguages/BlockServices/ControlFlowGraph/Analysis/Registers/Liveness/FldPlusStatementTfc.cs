using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness
{
  /// <summary>
  /// Transfer function for FLD_PLUS statements: every such statement defines RLO and nothing else,
  /// whatever the incoming state.
  /// </summary>
  internal class FldPlusStatementTfc : IStatementTransferFunctionCalculator<Mc7RegisterState>
  {
    public Mc7RegisterState CalculateTransferFunction(IAnalyzerStatement statement, Mc7RegisterState currentTransferFunctionResult)
    {
      // A fresh state is returned, so the incoming result is discarded and no earlier use or
      // definition carries past an FLD_PLUS statement.
      Mc7RegisterState ret = new Mc7RegisterState();

      /**
       * If one section contains at least one FLD_PLUS block, all the others have to be compatible
       * for code generation at least on block boundaries.
       * Therefore we assume that FLD_PLUS blocks are only used with OBs having a 20 byte L-Stack header.
       *
       * For the L-Stack RLO is defined at offset 14 p ld#5.0
       * Setting RLO does not make any sense at all.
       * However, it must be contained, because the convention for parameter passing is that RLO must be set at section enty.
       * Otherwise fragments copy the RLO value to Plc Control Relay at entry in order to read the value at SDA.xx.2 during exectution.
       */
      ret.Def = Mc7RegisterSet.RLO;
      return ret;
    }
  }
}
