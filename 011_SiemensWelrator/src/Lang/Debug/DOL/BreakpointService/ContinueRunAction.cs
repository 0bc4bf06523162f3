/*
 * Wraps a continue-run request on the breakpoint service: DoAction passes the stored output
 * setting and start flag to ContinueRun, and DoNegativeAction only sends a result event carrying
 * null and returns null. ContinueRunResult sets the flag to true and InternalRunResult sets it to
 * false.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class ContinueRunAction : IActionFunctor
  {
    private readonly BreakpointService m_BreakpointService;
    private readonly EnableOutput m_EnableOutput;
    private readonly bool m_StartRunning;

    public ContinueRunAction(
      BreakpointService breakpointService,
      EnableOutput enableOutput,
      bool startRunning)
    {
      // Only the service is checked for null; enableOutput and startRunning are stored as given.
      switch (breakpointService)
      {
        case null:
          throw new ArgumentNullException(nameof (breakpointService));
        default:
          this.m_BreakpointService = breakpointService;
          this.m_EnableOutput = enableOutput;
          this.m_StartRunning = startRunning;
          break;
      }
    }

    IBreakpointResultInternal IActionFunctor.DoAction(
      IWorkingContext viewWorkingContext)
    {
      // The as cast gives null when ContinueRun returns an object that does not implement
      // IBreakpointResultInternal.
      return this.m_BreakpointService.ContinueRun(this.m_EnableOutput, this.m_StartRunning) as IBreakpointResultInternal;
    }

    IBreakpointResultInternal IActionFunctor.DoNegativeAction(
      IWorkingContext viewWorkingContext)
    {
      this.m_BreakpointService.SendResultEvent(null);
      return null;
    }
  }
}
