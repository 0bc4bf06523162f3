/*
 * Pairs a child result with a ContinueRunAction that passes false as startRunning to ContinueRun;
 * apart from that flag it matches ContinueRunResult.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class InternalRunResult : ResultWithAction
  {
    public InternalRunResult(
      BreakpointService breakpointService,
      EnableOutput enableOutput,
      IBreakpointResultInternal childResult)
      : base(childResult, new ContinueRunAction(breakpointService, enableOutput, false))
    {
    }
  }
}
