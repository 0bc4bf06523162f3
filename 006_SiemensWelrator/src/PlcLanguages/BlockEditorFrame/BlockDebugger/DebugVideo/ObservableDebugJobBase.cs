/*
 * Wraps a debug job so that its installation is reported to an observer, guarded by a timeout.
 * Install starts a one-shot timer and tells the observer that installation began. The end is
 * reported at once when the job's state already has SUCCESS, later from the job's asynchronous
 * result, or as a failure when the device goes LOCAL or OFFLINE. If the timer fires first, the
 * observer is told of a timeout. Other members pass straight through to the wrapped job, and job
 * results are raised again from this wrapper.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Timers;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.DebugVideo
{
    internal abstract class ObservableDebugJobBase<TDebugJob> : IObservableDebugJob<TDebugJob>
        where TDebugJob : class, IDebugJob
    {
        /// <summary>
        /// Raised with this wrapper as sender, after the install outcome has been passed to the
        /// observer.
        /// </summary>
        public event JobResultHandler JobResultAsync;

        private readonly TDebugJob m_DebugJob;
        private readonly IDebugJobObserver m_DebugJobObserver;
        private readonly ITimer m_InstallTimer;
        private readonly IDebugDevice m_DebugDevice;

        private bool m_IsDisposed;

        /// <summary>
        /// The job's device is required because its connection events are subscribed here; the
        /// timer interval comes from the observer's InstallTimeOut.
        /// </summary>
        protected ObservableDebugJobBase(TDebugJob debugJob, IDebugJobObserver debugJobObserver, ITimerFactory timerFactory)
        {
            if (debugJob == null)
            {
                throw new ArgumentNullException(nameof(debugJob));
            }

            if (debugJob.Device == null)
            {
                throw new ArgumentException("The provided debug job has to provide its device.", nameof(debugJob));
            }

            if (debugJobObserver == null)
            {
                throw new ArgumentNullException(nameof(debugJobObserver));
            }

            m_DebugJob = debugJob;
            m_DebugJob.JobResultAsync +=
                new JobResultHandler(DebugWatchJobJobResultAsync);
            m_DebugDevice = m_DebugJob.Device;
            m_DebugDevice.ConnectionStateChanged += 
                new DeviceResultHandler(DeviceConnectionStateChanged);
            m_DebugJobObserver = debugJobObserver;

            // Created here but started only in Install, so the timeout counts from the install
            // call.
            m_InstallTimer = timerFactory.CreateOneShotTimer(m_DebugJobObserver.InstallTimeOut);
            m_InstallTimer.Elapsed += new EventHandler(InstallTimerElapsed);
        }

        public TDebugJob DebugJob
        {
            get
            {
                return m_DebugJob;
            }
        }

        public IDebugDevice Device
        {
            get
            {
                return m_DebugJob.Device;
            }
        }

        public string JobName
        {
            get
            {
                return m_DebugJob.JobName;
            }
            set
            {
                m_DebugJob.JobName = value;
            }
        }

        public JobType JobType
        {
            get
            {
                return m_DebugJob.JobType;
            }
        }

        public JobState JobState
        {
            get
            {
                return m_DebugJob.JobState;
            }
        }

        public IDebugTrigger Trigger
        {
            get
            {
                return m_DebugJob.Trigger;
            }
            set
            {
                m_DebugJob.Trigger = value;
            }
        }

        private void OnJobResultAsync(JobResultArgs e)
        {
            if (JobResultAsync != null)
            {
                JobResultAsync(this, e);
            }
        }

        /// <summary>
        /// The observer hears of the start before the job installs, so the timer runs during
        /// installation. Without SUCCESS afterwards, the end is left to the result event, a
        /// connection change or the timer.
        /// </summary>
        public void Install()
        {
            OnInstallStarted();

            m_DebugJob.Install();

            if (m_DebugJob.JobState.HasAnyFlag(JobState.SUCCESS))
            {
                OnInstallEnded(true);
            }
        }

        public void Start()
        {
            m_DebugJob.Start();
        }

        public void Stop()
        {
            m_DebugJob.Stop();
        }

        public void Remove()
        {
            m_DebugJob.Remove();
        }

        public ulong Read()
        {
            return m_DebugJob.Read();
        }

        /// <summary>
        /// The job's result handler is detached, and the job disposed, only when its state has
        /// SUCCESS or ACTIVE; the device and timer handlers are always detached. Removing with a
        /// new delegate works because delegates for the same method and target compare equal.
        /// </summary>
        public void Dispose()
        {
            m_DebugDevice.ConnectionStateChanged -= 
                new DeviceResultHandler(DeviceConnectionStateChanged);

            if ((m_DebugJob.JobState & JobState.SUCCESS) != 0 || 
                (m_DebugJob.JobState & JobState.ACTIVE) != 0)
            {
                m_DebugJob.JobResultAsync -=
                    new JobResultHandler(DebugWatchJobJobResultAsync);
                m_DebugJob.Dispose();
            }

            this.m_InstallTimer.Elapsed -= new EventHandler(InstallTimerElapsed);
            this.m_InstallTimer.Dispose();

            // Read by the timer handler so that a tick arriving after Dispose does not reach the
            // observer.
            m_IsDisposed = true;
        }

        /// <summary>
        /// Equality and hash code follow the wrapped job, so two wrappers around one job count as
        /// the same entry in sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            ObservableDebugJobBase<TDebugJob> asObservableJob = obj as ObservableDebugJobBase<TDebugJob>;
            return asObservableJob != null && asObservableJob.DebugJob.Equals(DebugJob);
        }

        public override int GetHashCode()
        {
            return DebugJob.GetHashCode();
        }

        private void InstallTimerElapsed(object sender, EventArgs e)
        {
            if (m_IsDisposed) return;

            this.OnInstallTimeOut();
        }

        /// <summary>
        /// The handler stays attached until Dispose, so any switch to LOCAL or OFFLINE is reported
        /// as a failed install and stops the timer.
        /// </summary>
        private void DeviceConnectionStateChanged(object sender, DeviceResultArgs args)
        {
            ConnectionState connectionState = args.ConnectionState;

            if (connectionState == ConnectionState.LOCAL || connectionState == ConnectionState.OFFLINE)
            {
                OnInstallEnded(false);
            }
        }

        /// <summary>
        /// OK reports success; ERROR, TIMEOUT and WARNING report failure; other results leave the
        /// install status alone. JobResultAsync subscribers are notified in every case, after the
        /// observer.
        /// </summary>
        private void DebugWatchJobJobResultAsync(object sender, JobResultArgs args)
        {
            switch (args.Result)
            {
                case JobResult.OK:
                    OnInstallEnded(true);
                    break;
                case JobResult.ERROR:
                case JobResult.TIMEOUT:
                case JobResult.WARNING:
                    OnInstallEnded(false);
                    break;
            }
            OnJobResultAsync(args);
        }

        private void OnInstallStarted()
        {
            m_InstallTimer.Start();
            m_DebugJobObserver.InstallStarted();
        }

        /// <summary>
        /// The timer is stopped before reporting, so a late tick does not follow the end report
        /// with a timeout.
        /// </summary>
        private void OnInstallEnded(bool success)
        {
            m_InstallTimer.Stop();
            m_DebugJobObserver.InstallFinished(success);
        }

        private void OnInstallTimeOut()
        {
            m_DebugJobObserver.InstallTimedOut();
        }
    }
}
