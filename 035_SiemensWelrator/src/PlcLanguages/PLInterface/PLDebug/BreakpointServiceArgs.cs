using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The data of a breakpoint service event of the PLC languages (named by BreakpointLogic, BreakpointService, IBreakpointService).
    /// </summary>
    public class BreakpointServiceArgs : EventArgs
    {
        /// <summary>What the service reports (a breakpoint reached, run to, the block's end ...).</summary>
        public BreakpointServiceResult Result { get; set; }

        /// <summary>The breakpoint the result concerns; null where it concerns none.</summary>
        public IBreakPoint BreakPoint { get; set; }
    }
}
