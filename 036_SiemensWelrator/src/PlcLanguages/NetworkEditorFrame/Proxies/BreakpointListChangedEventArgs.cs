namespace Siemens.Welrator.PlcLanguages.NetworkEditorFrame.Proxies
{
    using System;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


    /// <summary>
    /// EventArgs for a change of the breakpoint list.
    /// </summary>
    public class BreakpointListChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the breakpoints of the event.
        /// </summary>
        public IBreakPoint[] Breakpoints
        {
            // Read-only after construction, and it may be null because the constructor does not
            // check it.
            get;
        }

        /// <summary>
        /// Gets the change type of the event.
        /// </summary>
        public ChangeType ChangeType
        {
            // Tells handlers how the list in Breakpoints changed.
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BreakpointListChangedEventArgs"/> class.
        /// </summary>
        /// <param name="breakpoints">The collection of breakpoints.</param>
        /// <param name="changeType">Type of the change.</param>
        public BreakpointListChangedEventArgs(IBreakPoint[] breakpoints, ChangeType changeType)
        {
            // The array is stored by reference, so later changes to it by the raiser are visible
            // to handlers.
            Breakpoints = breakpoints;
            ChangeType = changeType;
        }
    }
}
