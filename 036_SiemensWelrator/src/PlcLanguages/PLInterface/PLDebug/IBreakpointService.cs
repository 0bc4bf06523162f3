#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// Result delivered through BreakpointServiceResultAsync; Error is 0 so an uninitialised value
    /// reads as an error.
    /// </summary>
    public enum BreakpointServiceResult
    {
        Error = 0,
        Breakpoint = 1,
        BlockEnd = 2,

        /// <summary>
        /// Reported when the set of breakpoints changed rather than when execution stopped.
        /// </summary>
        ListChanged = 3,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BreakpointReached = 4,
        None = 5,
        RunTo = 6,
    }

    /// <summary>
    /// This enum describes the state of the program status
    /// </summary>
    public enum BreakpointServiceState
    {
        /// <summary>The break point service is not active.</summary>
        Inactive,

        /// <summary>The break point service is active, but online modification is not supported.</summary>
        NoOnlineModification,

        /// <summary>The breakpoint service is active. Break points can be set only if they are expected to be hit.</summary>
        Active,

        /// <summary>The breakpoint service is active with support for patching and setting a break point on any location.</summary>
        Enabled,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Runtime_Normal = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Busy = 5,
        InstallBreakpointInstalled = 6,
        InstallBreakpointNotInstalled = 7,
        Unavailable = 8,
    }

    /// <summary>
    /// Handler type for asynchronous breakpoint service results.
    /// </summary>
    public delegate void BreakpointServiceHandler(object sender, BreakpointServiceArgs args);

    /// <summary>
    /// Entry point that hands out the breakpoint service for a device within a view's working
    /// context.
    /// </summary>
    public interface IBreakpointServiceBasic
    {
        IBreakpointService GetBreakpointService(IWorkingContext viewWorkingContext, ICoreObject deviceCoreObject);
    }

    /// <summary>
    /// Read-only status of the breakpoint service, queried before offering debug commands.
    /// </summary>
    public interface IBreakpointServiceState
    {
        /// <summary>
        /// Raised when the service begins running, separately from general state changes.
        /// </summary>
        event EventHandler BreakpointServiceStartRunning;

        event EventHandler BreakpointServiceStateChanged;

        BreakpointServiceState BreakpointServiceState
        {
            get;
        }

        /// <summary>
        /// These availability flags can change together with BreakpointServiceState, so callers
        /// should reread them after BreakpointServiceStateChanged.
        /// </summary>
        bool IsBreakpointFunctionalityAvailable
        {
            get;
        }

        bool AreRunsAndStepsAvailable
        {
            get;
        }

        bool IsBlockStatusAvailable
        {
            get;
        }

        bool CanBreakpointBeEnabled
        {
            get;
        }

        bool IsSingleStepPossible
        {
            get;
        }

        bool IsRunToPossible
        {
            get;
        }

        /// <summary>
        /// Location is given as block, network id and uid, the same triple used by
        /// IBreakPointAddress.
        /// </summary>
        bool CanRunToThisLocation(ICoreObject block, int netId, int uId);

        /// <summary>
        /// Called before block status is started in the given view context.
        /// </summary>
        bool CheckBeforeBlockStatus(IWorkingContext viewWorkingContext);
    }

    /// <summary>
    /// Creates, modifies and steps through breakpoints for one device.
    /// </summary>
    public interface IBreakpointService : IBreakpointServiceState, IBreakpointListEvents
    {
        /// <summary>
        /// Run, step and breakpoint results arrive here rather than through the returned
        /// IBreakpointResult.
        /// </summary>
        event BreakpointServiceHandler BreakpointServiceResultAsync;

        /// <summary>
        /// Checks whether breakpoints are enabled in the specified block.
        /// </summary>
        bool IsBreakpointEnabledInBlock(ObjectId blockId);

        /// <summary>
        /// Returns <c>true</c> if the call environment is set for the given breakpoint.
        /// </summary>
        bool IsCallEnvironmentSetInBlock(IBreakPoint breakPoint);

        /// <summary>
        /// This property checks if this is break points are supported.
        /// </summary>
        /// <value><c>true</c> if break points enabled; otherwise, <c>false</c>.</value>
        bool IsBreakpointSupported
        {
            get;
        }

        /// <summary>
        /// This property checks if the online modification is allowed.
        /// </summary>
        /// <value><c>true</c> if online modification is allowed; otherwise, <c>false</c>.</value>
        bool IsBreakpointOnlineModificationAllowed
        {
            get;
        }

        /// <summary>
        /// This property checks if the trigger condition is supported.
        /// </summary>
        /// <value><c>true</c> if trigger condition supported; otherwise, <c>false</c>.</value>
        bool IsTriggerConditionSupported
        {
            get;
        }

        ///<summary>
        ///This property gets Handle for StdBreakPointHandling.Current
        ///</summary>
        ///<returns>IHaltAddress with data from StdBreakPointHandling</returns>
        IHaltAddress ActualHaltAddress
        {
            get;
        }

        /// <summary>
        /// This class returns the current breakpoint handling.
        /// </summary>
        /// <returns>IBreakpoint with datas from StdBreakPointHandling.GetActualBreakpoint()</returns>
        IBreakPoint ActualBreakpoint
        {
            get;
        }

        /// <summary>
        /// Controls how EN/ENO outputs are treated so that statements are reached for breakpoints;
        /// see the EnableOutput values.
        /// </summary>
        EnableOutput EnableOutput
        {
            get;
            set;
        }

        /// <summary>
        /// Unordered list of all breakpoints; SortedBreakPointList gives the same set in a defined
        /// order.
        /// </summary>
        IBreakPoint[] BreakPointList
        {
            get;
        }

        IBreakPoint[] SortedBreakPointList
        {
            get;
        }

        /// <summary>
        /// On failure the result's MessageCell carries the reason and breakPoint may not be usable.
        /// </summary>
        IBreakpointResult CreateBreakpoint(ICoreObject block, int netId, int uId, MultiLanguageString location,
            out IBreakPoint breakPoint);

        /// <devdoc>
        /// No CreateFieldBreakpoint with "out attribute", because the generic offsite implementation of PlcLanguages
        /// would demand an additional DLL.
        /// </devdoc>
        IBreakpointResult CreateBreakpoint(IOperand operand,
            MultiLanguageString location, out IBreakPoint breakPoint);

        /// <summary>
        /// These bulk operations take arrays so several breakpoints change in one request.
        /// </summary>
        IBreakpointResult RemoveBreakpoints(IBreakPoint[] breakPoints);

        IBreakpointResult EnableBreakpoints(IBreakPoint[] breakPoints);

        IBreakpointResult DisableBreakpoints(IBreakPoint[] breakPoints);

        IBreakpointResult SetTriggerCondition(IBreakPoint breakPoint, IDebugTrigger trigger);

        IBreakpointResult Run();

        /// <summary>
        /// Runs until the given block, network id and uid is reached; check CanRunToThisLocation
        /// first.
        /// </summary>
        IBreakpointResult RunTo(ICoreObject block, int netId, int uId);

        IBreakpointResult Step();

        IBreakpointResult StepInto();

        IBreakpointResult StepOut();

        /// <summary>
        /// Returns register values captured at the current halt.
        /// </summary>
        IDebugValue[] GetRegisters();

        /// <summary>
        /// Shows the messages of a breakpoint result in the given view context.
        /// </summary>
        void ProcessResult(IBreakpointResult breakpointResult, IWorkingContext viewWorkingContext);

        /// <devdoc>
        /// Returns the next or previous breakpoint according to the parameters.
        /// </devdoc>
        /// <param name="next">If the next shall be returned by this method next should be true else false.</param>
        /// <param name="codeblock">Can be null if the locationString is not null.</param>
        /// <returns>The requested breakpoint. If there is no breakpoint null.</returns>
        IBreakPoint GetNeighbourBreakpoint(bool next, ICoreObject codeblock, int networkid, int uid, MultiLanguageString locationString);

        /// <summary>
        /// Disposing the returned object ends the bulk mode, so use it in a using block.
        /// </summary>
        IDisposable UseBulkMode();

        /// <summary>
        /// Register an editor that can be notified about changes of CallEnvironmentIsSet flags of the
        /// breakpoints of the block represented by this editor instance.
        /// </summary>
        void RegisterEditor(IBreakpointEditorSupport editor);

        /// <summary>
        /// Unregister an editor.
        /// </summary>
        void UnregisterEditor(IBreakpointEditorSupport editor);
    }


    /// <summary>
    /// Kind of change reported by BreakpointListChangeEventHandler; Invalid is 0 so an unset value
    /// is not mistaken for a real change.
    /// </summary>
    public enum ChangeType
    {
        Invalid = 0,
        Install,
        Deinstall,
        Activate,
        Deactivate,
        TriggerCondition,
        Location,
        // Members the PLC languages name that this copy lacked: the breakpoint job results under the changes above; the
        // others follow the last one.
        ACTIVATED = Activate,
        BreakpointsChanged = 8,
        CHANGED = 9,
        CHANGED_LOCATION = Location,
        CHANGED_TRIGGER_COND = TriggerCondition,
        DEACTIVATED = Deactivate,
        DEINSTALLED = Deinstall,
        DeviceDisconnected = 14,
        INSTALLED = Install,
        Moved = 16,
        PLCChanged = 17,
        ProgramStatusChanged = 18,
    }

    /// <summary>
    /// Outcome of a breakpoint operation, carrying its messages.
    /// </summary>
    public interface IBreakpointResult
    {
        IMessageCell MessageCell
        {
            get;
        }
    }

    /// <summary>
    /// This enum describes the breakpoint state.
    /// </summary>
    [Flags]
    public enum BreakPointState
    {
        /// <summary>
        /// Bit flags, so a breakpoint can be in several states at once, for example Installed and
        /// Active together (0x03).
        /// </summary>
        None = 0x0,
        Installed = 0x01,
        Active = 0x02,
        Installing = 0x04,
        Invalid = 0x08,
        /// <summary>
        /// Written as 0x010, which is 16, the next free bit after Invalid.
        /// </summary>
        Blocked = 0x010,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Disabled = 17,
        Enabled = 18,
        Error = 19,
        INVALID = Invalid,
        InActive = 21,
        InstalledAndStarted = 22,
        InvalidatedQualifier = 23,
        NotInstalled = 24,
        Stopped = 25,
        Undefined = 26,
    }


    // A second EnableOutput in this namespace; the one built stands in 035's PLInterface/PLDebug/State.cs
    // (Disabled, Enabled, Automatic, the values the device job takes as TisServer.EnableOutput).
#if ENABLEOUTPUT_OF_IBREAKPOINTSERVICE
    /// <summary>
    /// Values are stored as 0, 1 and 2, so renumbering changes saved or exchanged settings.
    /// </summary>
    public enum EnableOutput
    {
        /// <summary>
        /// Don't touch the EN/ENO output of the blocks.
        /// All pass the power flow where the power flow enters the block.
        /// This is done by manually switching on the ENO on all blocks.
        /// </summary>
        Passthrough = 0,

        /// <summary>
        /// Enable all statements that can have a breakpoint installed.
        /// This is done for BRIVOBEX by switching off the optimization and for AWL by switching
        /// on the <c>EnO is always set</c> flag.
        /// </summary>
        EnableAll = 1,

        /// <summary>
        /// Don't touch the EN/ENO output of the blocks.
        /// The ENO output is only switched on if there is a breakpoint.
        /// </summary>
        EnableOnBreakpoint = 2
    }
#endif
}
