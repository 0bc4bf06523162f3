namespace Siemens.Welrator.PlcLanguages.NetworkEditorFrame.Proxies
{
    using System;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


    /// <summary>
    /// Breakpoint list EventArgs.
    /// </summary>
    public class BreakpointListEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the breakpoints of the event.
        /// </summary>
        public IBreakPoint[] Breakpoints
        {
            // Can be null, since the constructor accepts anything.
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BreakpointListEventArgs"/> class.
        /// </summary>
        /// <param name="breakpoints">The collection of breakpoints.</param>
        public BreakpointListEventArgs(IBreakPoint[] breakpoints)
        {
            // Stored as passed: no copy is made and no null check is done.
            Breakpoints = breakpoints;
        }
    }
}
