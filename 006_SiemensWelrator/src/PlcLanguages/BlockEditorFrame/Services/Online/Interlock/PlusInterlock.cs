/*
 * Online interlock that keeps call environments and enabled breakpoints apart. Each check asks the
 * bridge or the breakpoint service whether a breakpoint is enabled in the relevant block or a call
 * environment is set, and refuses operations that would combine them. The current block comes from
 * the online manager, while open-and-monitor and breakpoint activation check the callee's or
 * breakpoint's own block.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock
{
   internal class PlusInterlock : IOnlineInterlock
   {
      private readonly IBreakpointService m_BreakpointService;
      private readonly IOnlineManager m_OnlineManager;
      private readonly BreakpointServiceOnlineManagerBridge m_Bridge; // avoid direct references between Online package and this component in order to hide the plus specific logic down here

      private IBreakpointServiceState BreakpointServiceState { get; }

      public PlusInterlock(IBreakpointService breakpointService, IOnlineManager onlineManager)
      {
         if (breakpointService == null)
            throw new ArgumentNullException("breakpointService");
         if (onlineManager == null)
            throw new ArgumentNullException("onlineManager");

         m_BreakpointService = breakpointService;
         m_OnlineManager = onlineManager;

         m_Bridge = new BreakpointServiceOnlineManagerBridge(breakpointService, m_OnlineManager);

         BreakpointServiceState = (IBreakpointServiceState)m_BreakpointService;
      }

      public bool CallpathCanBeSet()
      {
         if (m_Bridge.IsBreakpointEnabledInBlock())
            return false;

         return true;
      }

      public bool ProgramStatusCanBeStarted()
      {
         // Example: with a breakpoint enabled in the current block but no call environment set,
         // program status can still start; only both together return false.
         if (m_Bridge.IsBreakpointEnabledInBlock() && m_OnlineManager.IsCallEnvironmentSet())
            return false;

         return true;
      }

      /// <summary>
      /// Refused if the breakpoint's block already has a call environment, or if the service state
      /// disallows enabling breakpoints in general.
      /// </summary>
      public bool BreakpointCanBeActivated(IBreakPoint breakPoint)
      {
         if (m_BreakpointService.IsCallEnvironmentSetInBlock(breakPoint))
         {
            return false;
         }
         if (!BreakpointServiceState.CanBreakpointBeEnabled)
         {
            return false;
         }         

         return true;
      }

      public bool OpenAndMonitorCanBeExecuted(ICoreObject callee)
      {
         // No callee means there is no block to check, so monitoring is allowed.
         if (callee == null)
            return true;

         if (m_Bridge.IsBreakpointEnabledInBlock(callee.Id))
            return false;

         return true;
      }

      /// <summary>
      /// Unlike the classic interlock, CanBreakpointBeEnabled is not consulted here: controller
      /// support plus one enableable breakpoint in the list is enough.
      /// </summary>
      public bool EnabledAllBreakpointsCanBeExecuted()
      {
         bool functionalityAvailable = BreakpointServiceState.IsBreakpointFunctionalityAvailable;
         bool breakpointsAvailable = m_BreakpointService.BreakPointList.Any(bp => bp.CanBeEnabled);

         bool result = functionalityAvailable && breakpointsAvailable;

         return result;
      }
   }
}
