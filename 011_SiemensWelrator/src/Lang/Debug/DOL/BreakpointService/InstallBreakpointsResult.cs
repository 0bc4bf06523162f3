/*
 * Pairs a child result with an InstallBreakpointsAction over the same breakpoints and service; a
 * null service throws while that action is built.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class InstallBreakpointsResult : ResultWithAction
  {
    public InstallBreakpointsResult(
      IBreakPoint[] breakPoints,
      IBreakpointServiceInternal breakpointService,
      IBreakpointResultInternal childResult)
      : base(childResult, new InstallBreakpointsAction(breakPoints, breakpointService))
    {
    }
  }
}
