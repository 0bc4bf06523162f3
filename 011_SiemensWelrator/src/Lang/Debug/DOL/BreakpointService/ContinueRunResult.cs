/*
 * Pairs a child result with a ContinueRunAction whose start flag is true; it differs from
 * InternalRunResult only in that flag.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class ContinueRunResult : ResultWithAction
  {
    public ContinueRunResult(
      BreakpointService breakpointService,
      EnableOutput enableOutput,
      IBreakpointResultInternal childResult)
      : base(childResult, new ContinueRunAction(breakpointService, enableOutput, true))
    {
    }
  }
}
