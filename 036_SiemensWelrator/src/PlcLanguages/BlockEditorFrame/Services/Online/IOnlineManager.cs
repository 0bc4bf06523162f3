using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public enum ProgramStatusChange
    {
        /// <summary>
        /// Implicit values 0 to 4 in declaration order. Reordering members changes what stored
        /// numbers mean.
        /// </summary>
        Start,
        Stop,
        Restart,
        UpdateWithChanges,
        UpdateWithoutChanges,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        // The call stack's own kinds come after all others: the call stack provider re-evaluates its state for every
        // change ordered before ActiveStateChanged (the start, stop, restart and update changes the online manager raises).
        ActiveStateChanged = 18,
        CallStackChanged = 19,
        MainViewAttached = 7,
        Off = 8,
        On = 9,
        Restarted = 10,
        Started = 11,
        Stopped = 12,
        UpdateAll = 13,
        UpdateChanged = 14,
        UpdateTransaction = 15,
        ViewAttached = 16,
        ViewDetached = 17,
    }


    public enum ProgramStatusChangedReason
    {
        /// <summary>
        /// Unknown is the value StopProgramStatus uses when no reason is passed.
        /// </summary>
        Unknown,
        PossibleCycleTimeViolation,
        Executed,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        CheckSyntacticCorrectness = 3,
        CycleTimeExceeded = 4,
        Startup = 5,
        UserRequest = 6,
        UserStop = 7,
    }


    public enum UpdateStatusRequestMode
    {
        /// <summary>
        /// Undefined = 0 is default(UpdateStatusRequestMode).
        /// </summary>
        Undefined,
        OnlySpecifiedElements,
        FromSpecifiedElement,
        All,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AddElement = 4,
        FullStateChanged = 5,
        RemoveElement = 6,
    }


    /// <summary>
    /// Supplements a text editor by status watch features.
    /// </summary>
    public interface IOnlineManager
    {
        /// <summary>
        /// Raised after the program status has been started/stoped.
        /// This event will never be raised when starting can not be done.
        /// </summary>
        event EventHandler<ProgramStatusChangedEventArgs> ProgramStatusChanged;

        /// <summary>
        /// Raised after a change related to the status condition took place.
        /// </summary>
        event EventHandler StatusTriggerChanged;

        /// <summary>
        /// Raised after the program status has been switched between running and sleeping.
        /// </summary>
        event EventHandler StatusStateChanged;

        /// <summary>
        /// Typed args, unlike the other events here, which carry no data.
        /// </summary>
        event EventHandler<OnlineChangedEventArgs> OnlineChanged;

        /// <summary>
        /// Raised after conditional status page count changed
        /// </summary>
        event EventHandler ConditionChanged;

        /// <summary>
        /// indicates whether the user has to define an additional watch point at a jump instruction in order to be able to get nice program status even in jump cases
        /// </summary>
        Boolean WatchPointAtJumpReqired { get; }

        /// <summary>
        /// indicates whether the program status is active or not
        /// </summary>
        Boolean IsProgramStatusRunning { get; }

        /// <summary>
        /// Wrapper around the dialog call to trigger condition settings.
        /// </summary>
        ITriggerConditionDialogSupport TriggerConditionDialogSupport { get; }

        /// <summary>
        /// gets the right online device for online manager's context (the online manager object itself and all language control objects working with this online manager)
        /// </summary>
        IOnlineDevice Device {
            get;
        }

        /// <summary>
        /// Provides access to the offline/online comparision-related operations
        /// </summary>
        IOfflineOnlineStatus OnlineComparer {
            get;
        }

        /// <summary>
        /// Check whether the last job is using the CPU. This method will returns sucessfully (true),
        /// if the last job has state Running, Creating or Executing.
        /// </summary>
        /// <returns><c>true</c> if last job has state Running, Creating or Executing; otherwise <c>false</c>.</returns>
        bool IsLastJobOnCPU { get; }

        /// <summary>
        /// This method determines whether the global monitoring is on.
        ///
        /// Consistency between OnlineManager, BLM and the IOfflineOnlineStatus is only
        /// guaranteed when using the setter of this property to globally switch
        /// global monitoring on.
        /// </summary>
        bool IsGlobalMonitoringOn { get; set; }

        /// <summary>
        /// Count of blocks whose program status is sleeping rather than running. See
        /// StatusStateChanged.
        /// </summary>
        int NumberOfBlocksWithSleepingProgramStatus { get; }

        /// <summary>
        /// Separate from Device.IsOnline, which reports on the device itself.
        /// </summary>
        Boolean IsOnline
        {
            get;
        }

        /// <summary>
        /// This method determines whether program status is enabled. Technical, this means that the OPNsClient instance can be
        /// obtained via the Online Interface Service.
        /// </summary>
        Boolean IsProgramStatusAvailable
        {
            get;
        }


        /// <summary>
        /// Provides services for thread synchronization when using the editor core in
        /// embedded mode and not running inside an own thread.
        /// Can be used to manage asynchronous background loading in such a scenario.
        /// </summary>
        ISynchronizeInvoke ThreadSynchronizer
        {
            get;
        }

        ICallStackProvider CallStackProvider
        {
            get;
        }

        /// <summary>
        /// indicating if upload/download etc. is running at full capacity for watch values
        /// </summary>
        Boolean IsWatchJobWorkingAtFullCapacity { get; }

        /// <summary>
        /// an opportunity to transport information to online manager what happend with 'startPgmStatusOnOnlineOn' flag of the PLDocumentPLMenus
        /// </summary>
        Flag SwitchStatusOnAfterOnlineOn { get; }

        /// <summary>
        /// Separate from IsProgramStatusRunning and IsProgramStatusAvailable.
        /// </summary>
        Boolean IsProgramStatusSuppressed { get; }

        /// <summary>
        /// Array property: a caller that writes elements of the returned array may change the array
        /// the manager holds. Assigning a new array replaces it.
        /// </summary>
        IDebugValue[] CPURegisterDebugValues { get; set; }


        void StartProgramStatus();
        /// <summary>
        /// The default reason is compiled into each call site, so callers that omit it pass
        /// ProgramStatusChangedReason.Unknown.
        /// </summary>
        void StopProgramStatus( ProgramStatusChangedReason reason = ProgramStatusChangedReason.Unknown );
        void ResetAutomaticProgramStatus();
        void ResetIgnorePossibleCycleTimeViolation();

        void GoOffline();

        /// <summary>
        /// Check that returns a Boolean; call it before StartProgramStatus.
        /// </summary>
        Boolean CheckBeforeProgramStatus();

        void ActivateAutomaticProgramStatus();
      
        /// <summary>
        /// Restarts the program status, provided that program status is currently running.
        /// </summary>
        void RestartProgramStatus();

        /// <summary>
        /// Unlike the IsProgramStatusRunning property, this method also covers the starting phase.
        /// </summary>
        Boolean IsProgramStatusStartingOrRunning();
        ObjectId GetCodeBlockId();
        Boolean IsCallEnvironmentSet();
        
        /// <summary>
        /// Is called by the editor control when its view frame is activated.
        /// The online manager can use such event to take away and restore
        /// the backup code of a program or function block when online or
        /// the program status is switched on or off.
        /// </summary>
        void OnViewFrameActivated();

        /// <summary>
        /// Check CanEditStatusTriggerCondition before EditTriggerCondition. The Boolean from
        /// EditTriggerCondition reports the outcome.
        /// </summary>
        Boolean CanEditStatusTriggerCondition();

        void ApplyArguments(NameObjectCollection arguments);
        /// <summary>
        /// Text for the current trigger condition; StatusTriggerChanged signals when to read it
        /// again.
        /// </summary>
        MultiLanguageString GetTriggerConditionString();

        Boolean EditTriggerCondition();

        /// <summary>
        /// The UpdateStatusRequest tells which elements' status has to be updated. See
        /// UpdateStatusRequestMode.
        /// </summary>
        void StatusSetChanged(UpdateStatusRequest updateStatusRequest);


        /// <summary>
        /// This method is used by the online manager client to announce the model to which the view is attached
        /// to OnlineManagerExecutable.
        /// </summary>
        /// <param name="target">The model to which the view is attached to.</param>
        void Initialize(ICoreObject target);

        /// <summary>
        /// Releases all services at the end of the life time.
        /// </summary>
        void Dispose();
    }
}
