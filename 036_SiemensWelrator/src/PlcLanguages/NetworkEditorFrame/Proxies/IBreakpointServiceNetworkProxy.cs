/*
 * Gives callers access to breakpoints: it lists them both plain and sorted and reports which
 * debugging features are available. It raises events when breakpoints are created, changed or
 * removed, when the device state changes, when the service starts running and when asynchronous
 * results arrive. Creating, removing, enabling and disabling breakpoints, and the run and step
 * commands, each return an IBreakpointResult, which ProcessResult accepts. Breakpoints are
 * addressed by a uId and a line number.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Block.Internal.BlockIdeIntegration.Processing;
using System;

namespace Siemens.Welrator.PlcLanguages.NetworkEditorFrame.Proxies
{
    /// <summary>
    /// Interface for the BreakpointServiceNetworkProxy-Class.
    /// </summary>
    public interface IBreakpointServiceNetworkProxy
    {
        PLInterface.PLDebug.IBreakPoint[] BreakPointList { get; }
        PLInterface.PLDebug.IBreakPoint[] SortedBreakPointList { get; }

        bool IsBreakpointFunctionalityAvailable { get; }

        bool IsTriggerConditionSupported { get; }
        bool AreRunsAndStepsAvailable { get; }
        bool IsSingleStepPossible { get; }
        bool IsRunToPossible { get; }
        bool IsFromOffline { get; }

        MultiLanguageString DisabledBreakpointTooltipText { get; }

        MultiLanguageString EnabledBreakpointTooltipText { get; }

        event EventHandler<DeviceStateChangedEventArgs> DeviceStateChangedEvent;

        event EventHandler<BreakpointListEventArgs> BreakpointsCreatedEvent;

        event EventHandler<BreakpointListChangedEventArgs> BreakpointsChangedEvent;

        event EventHandler<BreakpointListEventArgs> BreakpointsRemovedEvent;

        event EventHandler BreakpointServiceStartRunning;

        event EventHandler<PLInterface.PLDebug.BreakpointServiceArgs> BreakpointServiceResultAsync;

        PLInterface.PLDebug.IBreakpointResult RemoveBreakpoints(PLInterface.PLDebug.IBreakPoint[] breakPoints);

        /// <summary>
        /// Returns the result of the request and hands the new breakpoint back through the out
        /// parameter.
        /// </summary>
        PLInterface.PLDebug.IBreakpointResult CreateBreakpoint(int uId, int lineNumber, out PLInterface.PLDebug.IBreakPoint breakPoint);

        PLInterface.PLDebug.IBreakpointResult EnableBreakpoints(PLInterface.PLDebug.IBreakPoint[] breakPoints);

        PLInterface.PLDebug.IBreakpointResult DisableBreakpoints(PLInterface.PLDebug.IBreakPoint[] breakPoints);

        PLInterface.PLDebug.IBreakpointResult Run();

        PLInterface.PLDebug.IBreakpointResult RunTo(int uId);

        PLInterface.PLDebug.IBreakpointResult Step();

        PLInterface.PLDebug.IBreakpointResult StepInto();

        PLInterface.PLDebug.IBreakpointResult StepOut();

        PLInterface.PLDebug.IBreakPoint GetNeighbourBreakpoint(bool next, int uid, int lineNumber);

        void ProcessResult(PLInterface.PLDebug.IBreakpointResult breakpointResult);

        void UpdateLocation(PLInterface.PLDebug.IBreakPoint breakPoint, int lineNumber);

        bool IsOwnBreakpoint(PLInterface.PLDebug.IBreakPoint breakPoint);

        bool IsLineReached(int lineId);

        PLInterface.PLDebug.IBreakPoint GetBreakpointFromUid(int uId);

        /// <summary>
        /// Returns an IDisposable, so bulk mode lasts until the caller disposes it, for example at
        /// the end of a using statement.
        /// </summary>
        IDisposable UseBulkMode();

        bool CanRunToThisLocation(int uId);
    }
}
