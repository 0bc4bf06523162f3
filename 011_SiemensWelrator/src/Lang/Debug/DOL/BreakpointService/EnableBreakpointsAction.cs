/*
 * Wraps activation of a set of breakpoints: the constructor keeps the array and the service,
 * DoAction passes the array to ActivateBreakpoints, and DoNegativeAction returns null without
 * calling the service.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class EnableBreakpointsAction : IActionFunctor
  {
    private readonly IBreakPoint[] m_Breakpoints;
    private readonly IBreakpointServiceInternal m_BreakpointService;

    public EnableBreakpointsAction(
      IBreakPoint[] breakPoints,
      IBreakpointServiceInternal breakpointService)
    {
      // Only the service is checked for null; a null or empty breakpoint array is stored and later
      // passed on unchanged.
      switch (breakpointService)
      {
        case null:
          throw new ArgumentNullException(nameof (breakpointService));
        default:
          this.m_Breakpoints = breakPoints;
          this.m_BreakpointService = breakpointService;
          break;
      }
    }

    IBreakpointResultInternal IActionFunctor.DoAction(
      IWorkingContext viewWorkingContext)
    {
      // The as cast gives null when the service result does not implement
      // IBreakpointResultInternal.
      return this.m_BreakpointService.ActivateBreakpoints(this.m_Breakpoints) as IBreakpointResultInternal;
    }

    IBreakpointResultInternal IActionFunctor.DoNegativeAction(
      IWorkingContext viewWorkingContext)
    {
      return null;
    }
  }
}
