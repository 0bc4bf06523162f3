using System;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    /// <summary>
    /// Follows the state of one recording job on the device and raises an event for each property
    /// that changes.
    /// </summary>
    internal interface ITraceJobStateMachine
    {
        /// <summary>
        /// Gets the latest state of the TechTrace job
        /// </summary>
        TraceJobState TraceState { get; }
        /// <summary>
        /// Each state property below has its own change event, so a listener can react to just one
        /// of them.
        /// </summary>
        bool IsReadOnly { get; }
        bool IsActiveHandlingEnabled { get; }
        bool IsReadJobHandlingEnabled { get; }
        bool IsActive { get; }
        /// <summary>
        /// ActivationTime and TimeStamp are raw ulong values from the device, and each has its own
        /// change event.
        /// </summary>
        ulong ActivationTime { get; }
        ulong TimeStamp { get; }
        bool IsCompleted { get; }
        bool IsStopped { get; }
        bool IsFinished { get; }
        event EventHandler<EventArgs> StateChanged;
        event EventHandler<EventArgs> IsActiveChanged;
        event EventHandler<EventArgs> IsReadOnlyChanged;
        event EventHandler<EventArgs> IsActiveHandlingEnabledChanged;
        event EventHandler<EventArgs> IsReadJobHandlingEnabledChanged;
        event EventHandler<EventArgs> ActivationTimeChanged;
        event EventHandler<EventArgs> TimeStampChanged;

        /// <summary>
        /// This method is used in an environment where there can be secure execution problems with experts that pass references of experts of another expert environment. The first attempt
        /// to configure the job can run into a problem here. In fact this method is a part of the Attach method that can be triggered later and make kind of a reevaluation after garbage collection.
        /// After that garbage collection, one can reacquire the automatically freed references
        /// </summary>
        void InstallPending();
        void Install(IDebugCommonTraceJob debugTraceJob, bool isImmediatelyTrigger);
        /// <summary>
        /// Attach may be called again later through InstallPending; configurationTrigger is
        /// optional and may be null.
        /// </summary>
        void Attach(IDebugCommonTraceJob debugTraceJob, bool isImmediatelyTrigger, DeviceConfigurationTrigger configurationTrigger = null);
        void ResetState();
        /// <summary>
        /// configurationTrigger defaults to null, so callers without trigger settings can still
        /// update the job state.
        /// </summary>
        void HandleJobState(IDebugCommonTraceJob debugTraceJob, DeviceConfigurationTrigger configurationTrigger = null);
        void Error();
    }
}
