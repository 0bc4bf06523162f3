using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Internal breakpoint interface.
    /// Provides additional informations about the breakpoints.
    /// </summary>
    internal interface IBreakpointInternal : IBreakPoint
    {
        /// <summary>
        /// Gets the breakpoint specific break job.
        /// </summary>
        IDebugBreakJob BreakJob { get; }

        /// <summary>
        /// Removes the brekpoint.
        /// </summary>
        /// <returns>True, if deinstall process succeded.</returns>
        bool Deinstall();

        /// <summary>
        /// Installs the breakpoint.
        /// </summary>
        /// <returns>True, if install process succeded.</returns>
        bool Install();

        /// <summary>
        /// Activate the breakpoint.
        /// </summary>
        /// <returns>True, if activation succeded.</returns>
        bool Activate();

        /// <summary>
        /// Gets a value whether the breakpoint is executed afeter or before a specific address.
        /// </summary>
        bool TriggerAfterAddress { get; }

        /// <summary>
        /// Temporary breakpoint.
        /// </summary>
        bool Temporary { get; }

        /// <summary>
        /// Occurs when breakpoint is halted.
        /// </summary>
        event BreakpointHaltedHandler BreakpointHaltedEvent;

        /// <summary>
        /// Occurs, when breakpoint state changed.
        /// </summary>
        event BreakpointChangedHandler BreakpointChangedEvent;

        /// <summary>
        /// Occurs when a breakpoint error occured.
        /// </summary>
        event BreakpointErrorHandler BreakpointErrorEvent;
    }
}
