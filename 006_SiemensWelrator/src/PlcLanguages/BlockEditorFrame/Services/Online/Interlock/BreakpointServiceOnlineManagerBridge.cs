/*
 * Answers the interlocks' breakpoint questions by forwarding them to the breakpoint service. The
 * online manager is used only to supply the id of the current code block. The parameterless
 * IsBreakpointEnabledInBlock looks up that id on each call and then goes through the overload that
 * takes an explicit block id.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock
{
   /// <summary>
   /// Hides references between the Breakpoint and OnlineManager bridge 
   /// </summary>
   internal class BreakpointServiceOnlineManagerBridge
   {
      private readonly IBreakpointService m_BreakpointService;
      private readonly IOnlineManager m_OnlineManager;

      public BreakpointServiceOnlineManagerBridge(IBreakpointService breakpointService, IOnlineManager onlineManager)
      {
         if (breakpointService == null)
            throw new ArgumentNullException("breakpointService");
         if (onlineManager == null)
            throw new ArgumentNullException("onlineManager");

         m_BreakpointService = breakpointService;
         m_OnlineManager = onlineManager;
      }

      public bool IsBlockStatusAvailable()
      {
         // The service must also implement IBreakpointServiceState, otherwise this cast throws
         // InvalidCastException on every call.
         return ((IBreakpointServiceState)m_BreakpointService).IsBlockStatusAvailable;
      }

      public bool IsBreakpointEnabledInBlock()
      {
         return IsBreakpointEnabledInBlock(m_OnlineManager.GetCodeBlockId());
      }

      public bool IsBreakpointEnabledInBlock(ObjectId blockId)
      {
         return m_BreakpointService.IsBreakpointEnabledInBlock(blockId);
      }
   }

}
