/*
 * Turns the job-state flags and the trace state reported for a debug trace job into a
 * TraceJobState and a set of derived flags. HandleJobState is the central path: it copies the
 * current values, lets GetCurrentJobState compute new ones, writes them back and recomputes the
 * flags. Every property setter raises its change event only when the value actually changes.
 * InstallPending and Install set an installing marker so a job that is only Installable shows as
 * Installing until the Installed flag appears. The static Can and Need methods answer command
 * questions from the masked flags alone.
 */
using System;
using JetBrains.Annotations;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    [UsedImplicitly]
    internal sealed class TraceJobStateMachine:ITraceJobStateMachine
    {
        private readonly IDeviceTraceHelper m_DeviceTraceHelper = DeviceTraceHelper.Instance;
        private TraceJobState m_TraceJobState;
        private ulong m_ActivationTime;
        private ulong m_TimeStamp;
        /// <summary>
        /// Set by InstallPending and Install, cleared by Error and by any report carrying the
        /// Installed flag.
        /// </summary>
        private bool m_Installing;
        /// <summary>
        /// Starts as true, so the job counts as read-only until the first HandleJobState reports
        /// otherwise.
        /// </summary>
        private bool m_IsReadOnly = true;
        private bool m_IsReadJobHandlingEnabled;
        private bool m_IsActiveHandlingEnabled;
        private bool m_IsActive;

        /// <summary>
        /// Assigning the current value raises no StateChanged event.
        /// </summary>
        public TraceJobState TraceState
        {
            get { return m_TraceJobState; }
            private set
            {
                if (m_TraceJobState == value)
                  return;
              {
                m_TraceJobState = value;
                BusinessLogicHelper.FireEventSafe(this, StateChanged, EventArgs.Empty);
              }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }
            private set
            {
                if (value == m_IsReadOnly)
                    return;
                m_IsReadOnly = value;
                BusinessLogicHelper.FireEventSafe(this, IsReadOnlyChanged, EventArgs.Empty);
            }
        }

        public bool IsActiveHandlingEnabled
        {
            get
            {
                return m_IsActiveHandlingEnabled;
            }
            private set
            {
                if (value == m_IsActiveHandlingEnabled)
                    return;
                m_IsActiveHandlingEnabled = value;
                BusinessLogicHelper.FireEventSafe(this, IsActiveHandlingEnabledChanged, EventArgs.Empty);
            }
        }

        public bool IsReadJobHandlingEnabled
        {
            get
            {
                return m_IsReadJobHandlingEnabled;
            }
            private set
            {
                if (value == m_IsReadJobHandlingEnabled)
                    return;
                m_IsReadJobHandlingEnabled = value;
                BusinessLogicHelper.FireEventSafe(this, IsReadJobHandlingEnabledChanged, EventArgs.Empty);
            }
        }

        public bool IsActive
        {
            get
            {
                return m_IsActive;
            }
            private set
            {
                if (value == m_IsActive)
                   return;
                m_IsActive = value;
                BusinessLogicHelper.FireEventSafe(this, IsActiveChanged, EventArgs.Empty);
            }
        }

        public ulong ActivationTime
        {
            get
            {
                return m_ActivationTime;
            }
            private set
            {
                if (value == m_ActivationTime)
                    return;
                m_ActivationTime = value;
                BusinessLogicHelper.FireEventSafe(this, ActivationTimeChanged, EventArgs.Empty);
            }
        }

        public ulong TimeStamp
        {
            get
            {
                return m_TimeStamp;
            }
            private set
            {
                if (value == m_TimeStamp)
                  return;
              m_TimeStamp = value;
              BusinessLogicHelper.FireEventSafe(this, TimeStampChanged, EventArgs.Empty);
            }
        }

        /// <summary>
        /// IsFinished is true for Completed or Stopped, while Recorded and Aborted do not count as
        /// finished here.
        /// </summary>
        public bool IsCompleted { get { return TraceState == TraceJobState.Completed; } }

        public bool IsStopped { get { return TraceState == TraceJobState.Stopped; } }

        public bool IsFinished { get { return IsCompleted || IsStopped; } }
        /// <summary>
        /// Stored by Install and Attach and passed to the trace-time calculation on every later
        /// HandleJobState.
        /// </summary>
        private bool IsImmediatelyTrigger { get; set; }

        public event EventHandler<EventArgs> StateChanged;
      public event EventHandler<EventArgs> IsActiveChanged;
      public event EventHandler<EventArgs> IsReadOnlyChanged;
      public event EventHandler<EventArgs> IsActiveHandlingEnabledChanged;
      public event EventHandler<EventArgs> IsReadJobHandlingEnabledChanged;
      public event EventHandler<EventArgs> ActivationTimeChanged;
      public event EventHandler<EventArgs> TimeStampChanged;
        #region Public methods

        /// <summary>
        /// Shows the job as Installing before any device data is available.
        /// </summary>
        public void InstallPending()
        {
            m_Installing = true;
            TraceState = TraceJobState.Installing;
        }

        /// <summary>
        /// Unlike Attach, this marks the job as being installed, so an Installable-only report maps
        /// to Installing rather than leaving the state unchanged.
        /// </summary>
        public void Install([NotNull] IDebugCommonTraceJob debugTraceJob, bool isImmediatelyTrigger)
        {
            m_Installing = true;
          IsImmediatelyTrigger = isImmediatelyTrigger;

          HandleJobState(debugTraceJob);
        }

        /// <summary>
        /// Used for an existing job: the installing marker is not set, and the optional trigger
        /// configuration is passed on to the trace-state calculation.
        /// </summary>
        public void Attach(IDebugCommonTraceJob debugTraceJob, bool isImmediatelyTrigger, DeviceConfigurationTrigger configurationTrigger = null)
        {
            IsImmediatelyTrigger = isImmediatelyTrigger;
            HandleJobState(debugTraceJob, configurationTrigger);
        }

        /// <summary>
        /// Events fire in the order ActivationTime, TimeStamp, then StateChanged; the installing
        /// marker is left as it is.
        /// </summary>
        public void ResetState()
        {
            ActivationTime = 0;
            TimeStamp = 0;
            TraceState = TraceJobState.Idle;
        }
        #endregion
        #region private methods

        [PublicAPI]
        public void HandleJobState(IDebugCommonTraceJob debugTraceJob, DeviceConfigurationTrigger configurationTrigger = null)
        {
            ulong activationTime = ActivationTime;
            ulong timeStamp = TimeStamp;

            var localTraceJobState = TraceState;
            var jobState = debugTraceJob.JobState;
            GetCurrentJobState(jobState, debugTraceJob.TraceState, IsImmediatelyTrigger, ref localTraceJobState, ref timeStamp, ref activationTime, configurationTrigger);

            ActivationTime = activationTime;
            TraceState = localTraceJobState;
            TimeStamp = timeStamp;

            // The derived flags are taken from the raw job state; only IsCurrentJobActive masks it
            // first.
            IsActive = IsCurrentJobActive(jobState);
            IsReadOnly = IsCurrentJobReadOnly(jobState);
            IsActiveHandlingEnabled = IsCurrentJobActivationEnabled(jobState);
            IsReadJobHandlingEnabled = IsCurrentReadJobEnabled(jobState);
        }

        public void Error()
        {
            m_Installing = false;
            TraceState = TraceJobState.Error;
        }

        /// <summary>
        /// True only for exactly Installable after masking; for example Installable|Installed gives
        /// false.
        /// </summary>
        public static bool CanInstall(JobState jobState)
        {
            jobState = MaskJobState(jobState);
            return (jobState == JobState.Installable);
        }

        public static bool CanUnInstall(JobState jobState)
        {
            jobState = MaskJobState(jobState);
            return (!IsCurrentJobReadOnly(jobState));
        }

        /// <summary>
        /// Example: Installable|Installed|Running gives true, while the same flags plus Error give
        /// false; other extra flags do not matter.
        /// </summary>
        public static bool NeedUnInstall(JobState jobState)
        {
            jobState = MaskJobState(jobState);
            return (jobState & (JobState.Installable | JobState.Installed | JobState.Error)) == (JobState.Installable | JobState.Installed);
        }

        /// <summary>
        /// Requires exactly Installable|Installed, so a running or paused job cannot be started
        /// again.
        /// </summary>
        public static bool CanStart(JobState jobState)
        {
            jobState = MaskJobState(jobState);
            return (jobState  == (JobState.Installable | JobState.Installed));
        }

        /// <summary>
        /// True only for an installed job that is exactly Paused or exactly Running after masking.
        /// </summary>
        public static bool CanStop(JobState jobState)
        {
            jobState = MaskJobState(jobState);
            return (jobState == (JobState.Installable | JobState.Installed | JobState.Paused)) || (jobState == (JobState.Installable | JobState.Installed | JobState.Running));
        }
        #endregion

        #region
        /// <summary>
        /// The checks run in priority order: read-only, then an error item, then exact flag
        /// combinations, then the general Error flag. A combination that matches no branch leaves
        /// the state and times unchanged; for example Installable alone without the installing
        /// marker keeps the previous state.
        /// </summary>
        private void GetCurrentJobState(JobState jobState, TraceState traceState,
            bool isImmediatelyTrigger, ref TraceJobState currentTraceJobState, ref ulong currentTimeStamp, ref ulong activationTime, DeviceConfigurationTrigger configurationTrigger)
        {
            jobState = MaskJobState(jobState);
            // Done before the state checks, so an Installed report always ends the installing
            // phase, whatever branch follows.
            if ((jobState & JobState.Installed) == JobState.Installed)
            {
                m_Installing = false;
            }

            if ((jobState & JobState.JobReadOnlyReproself) == JobState.JobReadOnlyReproself)
            {
                currentTraceJobState = TraceJobState.ReadOnly;
            }
            else if ((jobState & JobState.ErrorItemPresent) == JobState.ErrorItemPresent)
            {
                currentTraceJobState = TraceJobState.Error;
            }
            else if (jobState == JobState.Installable && m_Installing)
            {
                currentTraceJobState = TraceJobState.Installing;
            }
            else if (jobState == (JobState.Installable | JobState.UnInstallable))
            {
                currentTraceJobState = TraceJobState.Installing;
            }
            else if (jobState == (JobState.Installable | JobState.Installed | JobState.Paused))
            {
                currentTraceJobState = TraceJobState.Running;
            }
            else if(jobState == (JobState.Installable | JobState.Installed))
            {
                // An Error state set earlier is kept, but the times are still updated from the
                // trace state.
                if (currentTraceJobState != TraceJobState.Error)
                {
                    currentTraceJobState = m_DeviceTraceHelper.HandleTraceState(traceState, false, configurationTrigger);
                }
                currentTimeStamp = m_DeviceTraceHelper.HandleTraceTime(traceState,
                    currentTimeStamp, isImmediatelyTrigger, ref activationTime);
            }
            else if (jobState == (JobState.Installable | JobState.Installed | JobState.Running))
            {
                // The true argument tells the trace helper that the job is running, while the
                // installed-only branch above passes false.
                currentTraceJobState = m_DeviceTraceHelper.HandleTraceState(traceState, true, configurationTrigger);
                currentTimeStamp = m_DeviceTraceHelper.HandleTraceTime(traceState,
                    currentTimeStamp, isImmediatelyTrigger, ref activationTime);
            }
            else if (jobState == (JobState.Installable | JobState.Installed | JobState.Running | JobState.Completed))
            {
                currentTraceJobState = TraceJobState.Recorded;
            }
            else if ((jobState & JobState.Error) == JobState.Error)
            {
                currentTraceJobState = TraceJobState.Aborted;
            }

        }

        private static bool IsCurrentJobActive(JobState jobState)
        {
            return MaskJobState(jobState) == (JobState.Installable | JobState.Installed | JobState.Running);
        }

        /// <summary>
        /// Tests the read-only bit on the job state as given; CanUnInstall masks it first.
        /// </summary>
        private static bool IsCurrentJobReadOnly(JobState jobState)
        {
            return (jobState & JobState.JobReadOnlyReproself) != 0;
        }

        /// <summary>
        /// Activation is allowed only when neither an error item nor the read-only flag is present.
        /// </summary>
        private static bool IsCurrentJobActivationEnabled(JobState jobState)
        {
            return (jobState & (JobState.ErrorItemPresent | JobState.JobReadOnlyReproself)) == 0;
        }

        private static bool IsCurrentReadJobEnabled(JobState jobState)
        {
            return (jobState & JobState.JobReadOnlyReproself) == 0;
        }

        /// <summary>
        /// Because the mask is applied before the equality tests,
        /// Installable|Installed|Running|EndOfJobData compares equal to the plain running
        /// combination.
        /// </summary>
        private static JobState MaskJobState(JobState jobState)
        {
          // We do not want to distinguish if the job has ended due to a proper trigger, or due to being stopped.
          return jobState & ~(JobState.EndOfJobData | JobState.Aborted);
        }
        #endregion
    }
}
