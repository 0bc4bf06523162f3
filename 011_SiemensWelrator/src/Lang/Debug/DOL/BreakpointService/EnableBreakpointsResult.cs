/*
 * Pairs a child result with an EnableBreakpointsAction built from the same breakpoints and
 * service; a null service throws while that action is built.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class EnableBreakpointsResult : ResultWithAction
  {
    public EnableBreakpointsResult(
      IBreakPoint[] breakPoints,
      IBreakpointServiceInternal breakpointService,
      IBreakpointResultInternal childResult)
      : base(childResult, new EnableBreakpointsAction(breakPoints, breakpointService))
    {
    }
  }
}
