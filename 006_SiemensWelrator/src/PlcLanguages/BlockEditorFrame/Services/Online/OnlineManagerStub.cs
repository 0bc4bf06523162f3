/*
 * Answers every IOnlineManager query with offline values (false, zero, null or default) and turns
 * every command into a no-op. Editor code can therefore call the online manager without first
 * checking whether the block may go online. The only state is the Flag instance and the register
 * values a caller sets, and both are merely stored. Callers must cope with a null Device,
 * ThreadSynchronizer, CallStackProvider, OnlineComparer and trigger condition support.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// The online manager of an editor that may not go online (a block of a library is edited): it has no device,
    /// is never online and never runs a program status; its events are never raised and the requests to go online
    /// or to start monitoring are refused.
    /// </summary>
    internal sealed class OnlineManagerStub : IOnlineManager
    {
        /// <summary>
        /// Created once, so every read of SwitchStatusOnAfterOnlineOn returns the same Flag;
        /// nothing in this class reads its value.
        /// </summary>
        private readonly Flag m_SwitchStatusOnAfterOnlineOn = new Flag();

        /// <summary>
        /// The empty add and remove accessors drop each handler, so subscribers are never kept
        /// referenced and no event is ever raised.
        /// </summary>
        public event EventHandler<ProgramStatusChangedEventArgs> ProgramStatusChanged { add { } remove { } }

        public event EventHandler StatusTriggerChanged { add { } remove { } }

        public event EventHandler StatusStateChanged { add { } remove { } }

        public event EventHandler<OnlineChangedEventArgs> OnlineChanged { add { } remove { } }

        public event EventHandler ConditionChanged { add { } remove { } }

        public bool WatchPointAtJumpReqired => false;

        public bool IsProgramStatusRunning => false;

        public ITriggerConditionDialogSupport TriggerConditionDialogSupport => null;

        public IOnlineDevice Device => null;

        public IOfflineOnlineStatus OnlineComparer => null;

        public bool IsLastJobOnCPU => false;

        /// <summary>Monitoring cannot be switched on: a set is ignored.</summary>
        public bool IsGlobalMonitoringOn
        {
            get { return false; }
            set { }
        }

        public int NumberOfBlocksWithSleepingProgramStatus => 0;

        public bool IsOnline => false;

        public bool IsProgramStatusAvailable => false;

        public ISynchronizeInvoke ThreadSynchronizer => null;

        public ICallStackProvider CallStackProvider => null;

        public bool IsWatchJobWorkingAtFullCapacity => false;

        public Flag SwitchStatusOnAfterOnlineOn => m_SwitchStatusOnAfterOnlineOn;

        /// <summary>
        /// True, unlike the other status flags, so program status reads as suppressed rather than
        /// merely not running.
        /// </summary>
        public bool IsProgramStatusSuppressed => true;

        /// <summary>
        /// Only stores the value that is set; nothing in this class reads it.
        /// </summary>
        public IDebugValue[] CPURegisterDebugValues { get; set; }

        public void StartProgramStatus()
        {
        }

        public void StopProgramStatus(ProgramStatusChangedReason reason = ProgramStatusChangedReason.Unknown)
        {
        }

        public void ResetAutomaticProgramStatus()
        {
        }

        public void ResetIgnorePossibleCycleTimeViolation()
        {
        }

        public void GoOffline()
        {
        }

        /// <summary>
        /// Returning false makes the pre-start check fail, so a caller that tests it does not go on
        /// to start program status.
        /// </summary>
        public bool CheckBeforeProgramStatus() => false;

        public void ActivateAutomaticProgramStatus()
        {
        }

        public void RestartProgramStatus()
        {
        }

        public bool IsProgramStatusStartingOrRunning() => false;

        /// <summary>
        /// default(ObjectId) is returned because there is no code block.
        /// </summary>
        public ObjectId GetCodeBlockId() => default(ObjectId);

        public bool IsCallEnvironmentSet() => false;

        public void OnViewFrameActivated()
        {
        }

        public bool CanEditStatusTriggerCondition() => false;

        public void ApplyArguments(NameObjectCollection arguments)
        {
        }

        public MultiLanguageString GetTriggerConditionString() => null;

        public bool EditTriggerCondition() => false;

        public void StatusSetChanged(UpdateStatusRequest updateStatusRequest)
        {
        }

        /// <summary>
        /// The target is ignored because this manager keeps no per-block state.
        /// </summary>
        public void Initialize(ICoreObject target)
        {
        }

        public void Dispose()
        {
        }
    }
}
