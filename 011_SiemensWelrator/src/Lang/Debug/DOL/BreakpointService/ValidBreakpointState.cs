using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Breakpoint state backed by a single break job. The device state is derived from the job's
    /// flags each time and is not stored here.
    /// </summary>
    internal class ValidBreakpointState : BreakpointStateBase, IValidBreakpointState
    {
        private const JobState m_NoErrorMask = JobState.Deleting;
        private const RegisterMask c_BreakJobRegisterMask = (RegisterMask)0x1FF031E;

        protected readonly IDebugBreakJob BreakJob;
        protected bool m_Removing;
        private bool m_ContinuousActiveStateInHalt;
        private SwitchReadyCallback m_SwitchReadyCallback;

        public static bool IsAnInstalledState(BreakPointState state)
        {
            return BreakpointEnablerChecker.CanBeDisabled(state);
        }

        public ValidBreakpointState(IDebugBreakJob breakJob, bool triggerAfterAddress, bool isVisible)
            : this(breakJob, triggerAfterAddress, isVisible, false)
        { }

        protected ValidBreakpointState(IDebugBreakJob breakJob, bool triggerAfterAddress, bool isVisible, bool continuousActiveStateInHalt)
        {
            if (breakJob == null)
            {
                throw new ArgumentNullException("breakJob");
            }

            BreakJob = breakJob;
            m_ContinuousActiveStateInHalt = continuousActiveStateInHalt;
            this.TriggerAfterAddress = triggerAfterAddress;
            this.IsVisible = isVisible;
        }

        /// <summary>
        /// The order of the checks matters. Stopped is tested before Installed, and Installed
        /// before Started, so a job with several flags set reports the first match. A job with none
        /// of these flags counts as not installed.
        /// </summary>
        protected override BreakPointState State
        {
            get
            {
                if (BreakJob == null)
                {
                    // Breakpoint has been removed
                    return BreakPointState.NotInstalled;
                }

                if ((BreakJob.JobState & JobState.Stopped) == JobState.Stopped)
                {
                    return BreakPointState.Stopped;
                }

                if ((BreakJob.JobState & JobState.Installed) == JobState.Installed)
                {
                    return BreakPointState.Installed;
                }

                if ((BreakJob.JobState & JobState.Started) == JobState.Started)
                {
                    return BreakPointState.InstalledAndStarted;
                }

                return BreakPointState.NotInstalled;
            }
        }

        protected override bool SwitchedOff
        {
            get { return false; }
        }

        protected override bool Temporary
        {
            get { return false; }
        }

        protected override bool ContinuousActiveStateInHalt
        {
            get { return m_ContinuousActiveStateInHalt; }
        }

        protected override bool TriggerAfterAddress { get; }

        protected override bool IsVisible { get; }

        protected override BreakpointType BreakpointType
        {
            get { return BreakpointType.Normal; }
        }

        protected override bool CanBeEnabled
        {
            get { return BreakpointEnablerChecker.CanBeEnabled(State); }
        }

        protected override bool CanBeDisabled
        {
            get { return BreakpointEnablerChecker.CanBeDisabled(State); }
        }

        protected override bool IsInAnInstalledState
        {
            get { return IsAnInstalledState(State); }
        }

        protected override bool IsReallyInstalledOnDevice
        {
            get
            {
                // This is tricky because we go from InstalledAndStarted to Stopped when the breakpoint has hit. From our point
                // of view it nevertheless is installed, even if it's no longer active.
                return IsAnInstalledState(State);
            }
        }

        /// <summary>
        /// The continuous-halt flag is set only when a Removed result arrives while the job is
        /// stopped. Any other result clears it, and a null args leaves it unchanged.
        /// </summary>
        protected override void HandleJobResult(object sender, JobResultArgs args)
        {
            if (args != null)
            {
                // set continuous halt state
                m_ContinuousActiveStateInHalt = (args.Result == JobResult.Removed && State == BreakPointState.Stopped);
            }

            OnStateResult(sender, args);
        }

        /// <summary>
        /// Returns false without installing when the job already has any bit of the no-error mask
        /// set, or when the breakpoint has no code address. A true result only means installation
        /// was requested; the outcome arrives later through the job events.
        /// </summary>
        protected override bool InternalInstall(IBreakPoint breakpoint)
        {
            // A big problem with breakjobs is that during looking for breakpoints in process image the DIA
            // sends messages with REMOVED state anytime the check fails - introducing a race condition that
            // for some people especially on slower machines removes breakpoints too quickly to be hit.
            // This is solved by filtering redundant messages.
            if ((BreakJob.JobState & m_NoErrorMask) != 0)
            {
                return false;
            }

            // Breakpoint has to be within address range to work
            if (breakpoint.CodeAddress != null)
            {
                // Install breakjob with CurrentTaskState
                BreakJob.SetCodeAddress(TriggerMode, TriggerAfterAddress ? TriggerEvent.EqualOrGreater : TriggerEvent.Less, breakpoint.CodeAddress, c_BreakJobRegisterMask);
                BreakJob.Install();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false while the job is pending or in error, so the caller can retry. m_Removing
        /// stops a reentrant call during Remove from issuing a second removal.
        /// </summary>
        protected override bool InternalDeinstall()
        {
            // Job pending or in error -> removal failed
            if ((BreakJob.JobState & JobState.Pending) != 0 || (BreakJob.JobState & JobState.Error) != 0)
            {
                return false;
            }

            if (!m_Removing)
            {
                // Either running or installed - should be an error state but we can correct it anyway
                if ((BreakJob.JobState & m_NoErrorMask) == 0)
                {
                    m_Removing = true;
                    BreakJob.Remove();
                    m_Removing = false;
                }
            }
            // Else removing/removed , nothing to do anymore
            return true;
        }

        protected override bool InternalActivate()
        {
            BreakJob.Start();
            return true;
        }

        protected override bool InternalDeactivate()
        {
            BreakJob.Stop();
            return true;
        }

        /// <summary>
        /// The result handler unsubscribes itself after the first result. Only Finished is turned
        /// into an Installed state result.
        /// </summary>
        protected override bool InternalAppendToActivate(IDebugStateJob debugStateJob)
        {
            if (debugStateJob != null)
            {
                debugStateJob.JobResultAsync += DebugStateJob_JobResultAsync;
                debugStateJob.AppendJob(BreakJob);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The switched-off state is handed out before deinstallation starts, so the caller holds
        /// the new state even if removal completes asynchronously.
        /// </summary>
        protected override void SwitchOff(SwitchReadyCallback switchReadyCallback, out IBreakpointState breakpointState)
        {
            breakpointState = new SwitchedOffBreakpointState(this);

            DeinstallBreakJobDuringSwitchOff(switchReadyCallback);
        }

        protected override void SwitchOn(IBreakPoint breakpoint, SwitchReadyCallback switchReadyCallback)
        {
            switchReadyCallback?.Invoke(this);
        }

        protected virtual TriggerMode TriggerMode
        {
            get { return TriggerMode.PI; }
        }

        /// <summary>
        /// When deinstallation is refused and a callback is waiting, the removal handler is called
        /// directly with an Error result so the callback still fires once.
        /// </summary>
        protected virtual void DeinstallBreakJobDuringSwitchOff(SwitchReadyCallback switchReadyCallback)
        {
            if (BreakJob != null)
            {
                // register for callback only if needed, else deinstallation is very fast and we have to make two
                // entries in the job queue.
                if (switchReadyCallback != null)
                {
                    m_SwitchReadyCallback = switchReadyCallback;
                    BreakJob.JobResultAsync += BreakJob_Removed;
                }

                if (!Deinstall() && m_SwitchReadyCallback != null)
                {
                    BreakJob_Removed(BreakJob, new JobResultArgs { Result = JobResult.Error });
                }
            }
        }

        /// <summary>
        /// The handler is detached before the callback runs so later job results do not call it
        /// again. The callback always receives null, whatever the result.
        /// </summary>
        private void BreakJob_Removed(object sender, JobResultArgs args)
        {
            BreakJob.JobResultAsync -= BreakJob_Removed;
            m_SwitchReadyCallback(null);
            m_SwitchReadyCallback = null;
        }

        private void DebugStateJob_JobResultAsync(object sender, JobResultArgs args)
        {
            var debugStateJob = (IDebugStateJob)sender;

            debugStateJob.JobResultAsync -= DebugStateJob_JobResultAsync;

            if (args.Result == JobResult.Finished)
            {
                OnStateResult(sender, new JobResultArgs { Result = JobResult.Installed });
            }
            // if debugJob could no be appended, it will when we will next time install the breakpoint
        }

        /// <summary>
        /// The handler is subscribed before Install so no result raised during installation is
        /// missed. On failure it is detached so a retry does not subscribe twice.
        /// </summary>
        bool IValidBreakpointState.Enable(IBreakPoint breakpoint)
        {
            BreakJob.JobResultAsync += BreakJob_JobResultAsync;

            var result = Install(breakpoint);
            if (!result)
            {
                // Unregister event in case we have to retry
                BreakJob.JobResultAsync -= BreakJob_JobResultAsync;
            }

            return result;
        }

        /// <summary>
        /// Finished starts the job. Installed or Failed ends this subscription, and on Failed a job
        /// still in the Installed state is removed.
        /// </summary>
        protected virtual void BreakJob_JobResultAsync(object sender, JobResultArgs args)
        {
            // unregister from job, if install job succeeded, because breakjob isn't sender of activate event
            // debug job object will signal this
            HandleJobResult(sender, args);

            // have to start BreakJob when installed - no matter who has installed - Snapshot, PIDebug, ...
            if (args.Result == JobResult.Finished)
            {
                BreakJob.Start();
            }
            else if (args.Result == JobResult.Installed)
            {
                BreakJob.JobResultAsync -= BreakJob_JobResultAsync;
            }
            // job probably removed or replaced by other process
            else if (args.Result == JobResult.Failed)
            {
                BreakJob.JobResultAsync -= BreakJob_JobResultAsync;

                // A breakpoint that is still installed is removed so that it does not block later jobs.
                if (State == BreakPointState.Installed)
                {
                    BreakJob.Remove();
                }
            }
        }
    }
}
