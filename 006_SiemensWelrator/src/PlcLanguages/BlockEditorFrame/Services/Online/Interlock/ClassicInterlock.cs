/*
 * Online interlock that gates debug operations only on the breakpoint service's global state.
 * Setting a call path and open-and-monitor are always allowed, program status follows block status
 * availability through the bridge, and the breakpoint checks read IBreakpointServiceState. That
 * state is cast once in the constructor, so a service that does not implement it fails there with
 * InvalidCastException.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock
{
   internal class ClassicInterlock : IOnlineInterlock
   {
      private readonly IBreakpointService m_BreakpointService;
      private readonly BreakpointServiceOnlineManagerBridge m_Bridge; // avoid direct references between Online package and this component in order to hide the plus specific logic down here

      private IBreakpointServiceState BreakpointServiceState { get; }

      public ClassicInterlock(IBreakpointService breakpointService, IOnlineManager onlineManager)
      {
         if (breakpointService == null)
            throw new ArgumentNullException("breakpointService");
         if (onlineManager == null)
            throw new ArgumentNullException("onlineManager");

         m_BreakpointService = breakpointService;
         m_Bridge = new BreakpointServiceOnlineManagerBridge(breakpointService, onlineManager);

         BreakpointServiceState = (IBreakpointServiceState)m_BreakpointService;
      }

      public bool CallpathCanBeSet()
      {
         return true;
      }

      public bool ProgramStatusCanBeStarted()
      {
         return m_Bridge.IsBlockStatusAvailable();
      }

      /// <summary>
      /// The given breakpoint is not inspected; only whether breakpoints can be enabled at all
      /// decides the result.
      /// </summary>
      public bool BreakpointCanBeActivated(IBreakPoint breakPoint)
      {
         if (!BreakpointServiceState.CanBreakpointBeEnabled)
         {
            return false;
         }

         return true;
      }

      public bool OpenAndMonitorCanBeExecuted(ICoreObject callee)
      {
         return true;
      }

      /// <summary>
      /// All three conditions must hold: the controller supports breakpoints, breakpoints can be
      /// enabled in general, and at least one listed breakpoint can be enabled. An empty
      /// BreakPointList gives false.
      /// </summary>
      public bool EnabledAllBreakpointsCanBeExecuted()
      {
         bool Controller_OK = BreakpointServiceState.IsBreakpointFunctionalityAvailable;

         bool Breakpoints_OK = BreakpointServiceState.CanBreakpointBeEnabled;

         bool Breakpoints_availabe = m_BreakpointService.BreakPointList.Any(bp => bp.CanBeEnabled);

         return Controller_OK && Breakpoints_OK && Breakpoints_availabe;
      }
   }
}
