/*
 * Tracks the remaining time of a deactivated safety mode on a fail-safe CPU and reports it through
 * TimerChangedEventHandler as two-digit hour, minute and second strings. UpdateTimerValues asks
 * the safety mode service for the timeout and state, builds event args for one of three cases (no
 * valid CPU or no timer, timer configured but inactive, timer active), and decides whether a
 * periodic monitor job should exist. While that job runs, its OnGetMonitoredValue callback
 * supplies the countdown, and UpdateTimerValues stops raising the event itself. The monitor job is
 * the only mutable state; RemoveJob and Dispose clear it.
 */
using Siemens.Welrator.Safety.Core.DebugJobService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.UI.SafetyModeTimer
{
    internal class DeactivatedSafetyModeTimer : IDeactivatedSafetyModeTimer, IDisposable
    {
        #region Members

        private const string TimeFormat = "00";
        /// <summary>
        /// Serves both as the monitor job's cycle and as the divisor in GetTimeValues, so each
        /// displayed second equals 1000 ms of the reported time.
        /// </summary>
        internal const int MonitorJobCycleTimeMs = 1000;
        /// <summary>
        /// Sentinel time from the service meaning no timer is configured; IsTimerConfigured
        /// compares against it.
        /// </summary>
        internal const int NoTimerConfigured = -1;

        private readonly ISafetyModeService m_SafetyModeService;
        private readonly IFailsafeDebugJobService m_DebugJobService;
        private readonly IProgrammableDevice m_Device;
        private IFailsafeDebugJob m_MonitorJob;
        /// <summary>
        /// Null when the device is not an IFCpu, which makes IsFCpuValid false and routes every
        /// update to the no-timer case.
        /// </summary>
        private IFCpu FCpu => this.m_Device as IFCpu;
        private bool IsFCpuValid => this.FCpu?.IsValid ?? false;

        #endregion

        #region Construction

        public DeactivatedSafetyModeTimer(IProgrammableDevice device, ISafetyModeService safetyModeService, IFailsafeDebugJobService debugJobService)
        {
            this.m_Device = device ?? throw new ArgumentNullException(nameof(device));
            this.m_SafetyModeService = safetyModeService ?? throw new ArgumentNullException(nameof(safetyModeService));
            this.m_DebugJobService = debugJobService ?? throw new ArgumentNullException(nameof(debugJobService));
        }

        #endregion

        #region Implements

        public event EventHandler<DeactivatedSafetyModeTimerChangedEventArgs> TimerChangedEventHandler;

        void IDeactivatedSafetyModeTimer.UpdateTimerValues()
        {
            DeactivatedSafetyModeTimerChangedEventArgs eventArgs = this.GetTimerEventArgs(out bool installJob, out bool removeJob);
            // The event is raised here only when no job is running; otherwise the job callback
            // reports the countdown. Args are built before InstallJob, so the first active update
            // still reports the service's time once.
            if (this.m_MonitorJob == null || !this.m_MonitorJob.IsMonitorJobRunning)
            {
                this.TimerChangedEventHandler?.Invoke(this, eventArgs);
            }

            // GetTimerEventArgs always sets exactly one of installJob and removeJob, so only one
            // of these branches runs per call.
            if (installJob)
            {
                this.InstallJob();
            }

            if (removeJob)
            {
                this.RemoveJob();
            }
        }

        bool IDeactivatedSafetyModeTimer.RestartTimer()
        {
            bool result = false;
            // Without a valid CPU the service is not called and false is returned.
            if (this.IsFCpuValid)
            {
                result = this.m_SafetyModeService.RestartDeactivatedSafetyModeTimer();
            }
            return result;
        }

        public void Dispose()
        {
            if (this.m_MonitorJob != null)
            {
                this.RemoveJob();
            }
        }

        #endregion

        #region Internals

        private bool HasCpuStopped() => this.m_SafetyModeService.GetSafetyModeStateSync() == SafetyModeState.Stop;

        private bool IsTimerConfigured(out bool isTimerActive, out int time)
        {
            // The Try method's return value is taken as whether the timer is running, while the
            // out time decides whether a timer is configured at all.
            isTimerActive = this.m_SafetyModeService.TryGetDeactivatedSafetyModeTimeout(out time);
            return time != NoTimerConfigured;
        }

        private void InstallJob()
        {
            // Keeps an existing job, so repeated active updates do not create a second job.
            if (this.m_MonitorJob != null)
            {
                return;
            }

            this.m_MonitorJob = this.m_DebugJobService.CreateRemainingModeTimeMonitorJob(this.FCpu, MonitorJobCycleTimeMs);
            // If creation yields null, no job is stored and the next active update tries again.
            if (this.m_MonitorJob == null)
            {
                return;
            }

            this.m_MonitorJob.InstallJob();
            this.m_MonitorJob.OnGetMonitoredValue += this.OnUpdateDeactivatedSafetyModeTimer;
        }

        internal void OnUpdateDeactivatedSafetyModeTimer(object sender, FailsafeMonitorJobEventArgs eventArgs)
        {
            // Unread values are skipped, so subscribers keep the last values they were sent.
            if (!eventArgs.IsMonitoredValueRead)
            {
                return;
            }

            int monitoredValue = eventArgs.MonitoredValue;

            // Values from the running job are always reported with restart enabled.
            DeactivatedSafetyModeTimerChangedEventArgs timerEventArgs = this.CreateTimerConfiguredEventArgs(monitoredValue, isRestartEnabled: true);
            this.TimerChangedEventHandler?.Invoke(this, timerEventArgs);
        }

        private void RemoveJob()
        {
            // Removes, disposes if possible and clears the field, so a later InstallJob can create
            // a fresh job.
            this.m_MonitorJob?.RemoveJob();
            (this.m_MonitorJob as IDisposable)?.Dispose();
            this.m_MonitorJob = null;
        }

        private DeactivatedSafetyModeTimerChangedEventArgs GetTimerEventArgs(out bool installJob, out bool removeJob)
        {
            // Start worst case: remove the timer job.
            installJob = false;
            removeJob = true;
            if (!this.IsFCpuValid)
            {
                // No CPU available - no timer available to show.
                return this.CreateNoTimerConfiguredEventArgs();
            }

            bool isTimerConfigured = this.IsTimerConfigured(out bool isTimerActive, out int time);
            // A configured but inactive timer shows its configured time with restart disabled, and
            // the removeJob default stays true.
            if (isTimerConfigured && !isTimerActive)
            {
                // Timer is configured but not active - just use the configured time to show it.
                return this.CreateTimerConfiguredEventArgs(time, isRestartEnabled: false);
            }

            if (isTimerActive)
            {
                // Active timer handling has to re-adjust the started or removed job
                return this.CreateTimerActiveEventArgs(time, out installJob, out removeJob);
            }

            // No timer configured
            return this.CreateNoTimerConfiguredEventArgs();
        }

        private DeactivatedSafetyModeTimerChangedEventArgs CreateTimerActiveEventArgs(int time, out bool installJob, out bool removeJob)
        {
            // Default case: active timer - keep timer job running.
            installJob = true;
            removeJob = false;
            DeactivatedSafetyModeTimerChangedEventArgs eventArgs;
            // When the CPU is stopped the display is forced to 00:00:00 and the job is dropped,
            // even though the service still reports the timer as active.
            if (this.HasCpuStopped())
            {
                // Stop the timer: set it to 0 since CPU is in stop.
                eventArgs = this.CreateTimerConfiguredEventArgs(time: 0, isRestartEnabled: false);
                // Important: the CPU stopped and therefore no restart will occur.
                installJob = false;
                removeJob = true;
            }
            else
            {
                // CPU Still running - update values.
                eventArgs = this.CreateTimerConfiguredEventArgs(time, isRestartEnabled: true);
            }

            return eventArgs;
        }

        private DeactivatedSafetyModeTimerChangedEventArgs CreateNoTimerConfiguredEventArgs()
        {
            return new DeactivatedSafetyModeTimerChangedEventArgs(
                hours: string.Empty,
                minutes: string.Empty,
                seconds: string.Empty,
                isTimerConfigured: false,
                isRestartEnabled: false);
        }

        private DeactivatedSafetyModeTimerChangedEventArgs CreateTimerConfiguredEventArgs(int time, bool isRestartEnabled)
        {
            this.GetTimeValues(time, out string hoursText, out string minutesText, out string secondsText);
            return new DeactivatedSafetyModeTimerChangedEventArgs(
                hours: hoursText,
                minutes: minutesText,
                seconds: secondsText,
                isTimerConfigured: true,
                isRestartEnabled: isRestartEnabled);
        }

        private void GetTimeValues(int timeMs, out string hours, out string minutes, out string seconds)
        {
            // Integer division drops partial seconds, e.g. 3725999 ms gives 3725, so hours "01",
            // minutes 125/60 = "02", seconds "05"; the "00" format pads to two digits but does not
            // cap hours above 99.
            int remainingCycles = timeMs / MonitorJobCycleTimeMs;
            hours = ((remainingCycles / 3600)).ToString(TimeFormat);
            minutes = ((remainingCycles % 3600) / 60).ToString(TimeFormat);
            seconds = ((remainingCycles % 60)).ToString(TimeFormat);
        }

        #endregion
    }
}
