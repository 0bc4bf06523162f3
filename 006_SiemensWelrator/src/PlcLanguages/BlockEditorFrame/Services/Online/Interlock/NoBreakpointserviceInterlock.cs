/*
 * Interlock for when no breakpoint service is present: every operation check returns false,
 * whatever the arguments. Call paths, program status, breakpoint activation, open-and-monitor and
 * enabling all breakpoints are all refused.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock
{
    /// <summary>
    /// Service to check on which operations there are access restrictions when a controller is on-line.
    /// </summary>
    public class NoBreakpointserviceInterlock : IOnlineInterlock
    {
        public bool CallpathCanBeSet()
        {
            return false;
        }

        
        public bool ProgramStatusCanBeStarted()
        {
            return false;
        }

        /// <summary>
        /// Unlike the other activation check this one takes no breakpoint, and it also returns
        /// false.
        /// </summary>
        public bool BreakpointCanBeActivated()
        {
            return false;
        }

        public bool OpenAndMonitorCanBeExecuted(ICoreObject callee)
        {
            return false;
        }

        public bool EnabledAllBreakpointsCanBeExecuted()
        {
            return false;
        }

        public bool BreakpointCanBeActivated(IBreakPoint breakPoint)
        {
            return false;
        }
    }
}
