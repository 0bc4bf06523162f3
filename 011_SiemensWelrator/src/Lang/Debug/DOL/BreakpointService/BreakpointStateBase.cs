/*
 * Gives breakpoint state classes a common base that implements IBreakpointState explicitly by
 * forwarding each member to a protected counterpart, so subclasses supply properties and hooks
 * without implementing the interface themselves. The lifecycle calls check State before running
 * their Internal hook: Install needs None, Activate and AppendToActivate need Installed,
 * Deactivate needs Active, and Deinstall needs Installed or Active. In the wrong state they return
 * false without calling the hook. Job results reach subscribers through a private event that the
 * interface's StateResult event adds to and removes from, and that subclasses raise through
 * OnStateResult.
 */
namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    internal abstract class BreakpointStateBase : IBreakpointState
    {
        protected abstract BreakPointState State { get; }

        protected abstract bool SwitchedOff { get; }

        protected abstract bool Temporary { get; }

        protected abstract bool ContinuousActiveStateInHalt { get; }

        protected abstract bool TriggerAfterAddress { get; }

        protected abstract bool IsVisible { get; }

        protected abstract BreakpointType BreakpointType { get; }

        /// <summary>
        /// Subclasses override this to report a message identifier; otherwise an empty string is
        /// returned.
        /// </summary>
        protected virtual string MessageId
        {
            get { return string.Empty; }
        }

        protected abstract bool CanBeEnabled { get; }

        protected abstract bool CanBeDisabled { get; }

        protected abstract bool IsInAnInstalledState { get; }

        protected abstract bool IsReallyInstalledOnDevice { get; }

        /// <summary>
        /// Handlers subscribed through the interface land on the private JobResult event, so
        /// OnStateResult reaches them.
        /// </summary>
        event JobResultHandler IBreakpointState.StateResult
        {
            add
            {
                this.JobResult += value;
            }

            remove
            {
                this.JobResult -= value;
            }
        }

        BreakPointState IBreakpointState.State { get { return this.State; } }

        bool IBreakpointState.SwitchedOff { get { return this.SwitchedOff; } }

        bool IBreakpointState.Temporary { get { return this.Temporary; } }

        bool IBreakpointState.ContinuousActiveStateInHalt { get { return this.ContinuousActiveStateInHalt; } }

        bool IBreakpointState.TriggerAfterAddress { get { return this.TriggerAfterAddress; } }

        bool IBreakpointState.IsVisible { get { return this.IsVisible; } }

        BreakpointType IBreakpointState.BreakpointType { get { return this.BreakpointType; } }

        string IBreakpointState.MessageId { get { return this.MessageId; } }

        bool IBreakpointState.CanBeEnabled { get { return this.CanBeEnabled; } }

        bool IBreakpointState.CanBeDisabled { get { return this.CanBeDisabled; } }

        bool IBreakpointState.IsInAnInstalledStated { get { return this.IsInAnInstalledState; } }

        bool IBreakpointState.IsReallyInstalledOnDevice { get { return this.IsReallyInstalledOnDevice; } }

        /// <summary>
        /// Incoming job results go straight to the subclass handler, with no state check here.
        /// </summary>
        void IBreakpointState.HandleJobResult(object sender, JobResultArgs args)
        {
            this.HandleJobResult(sender, args);
        }

        #region Public interface methods

        bool IBreakpointState.Activate()
        {
            return this.Activate();
        }

        bool IBreakpointState.AppendToActivate(IDebugStateJob debugStateJob)
        {
            return this.AppendToActivate(debugStateJob);
        }

        bool IBreakpointState.Deactivate()
        {
            return this.Deactivate();
        }

        bool IBreakpointState.Deinstall()
        {
            return this.Deinstall();
        }

        bool IBreakpointState.Install(IBreakPoint breakpoint)
        {
            return this.Install(breakpoint);
        }

        /// <summary>
        /// The out parameter passes back whatever state object the subclass assigns. Neither
        /// SwitchOff nor SwitchOn is state-guarded in this base.
        /// </summary>
        void IBreakpointState.SwitchOff(SwitchReadyCallback switchReadyCallback, out IBreakpointState breakpointState)
        {
            this.SwitchOff(switchReadyCallback, out breakpointState);
        }

        void IBreakpointState.SwitchOn(IBreakPoint breakpoint, SwitchReadyCallback switchReadyCallback)
        {
            this.SwitchOn(breakpoint, switchReadyCallback);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// The &amp;&amp; short-circuits, so InternalActivate runs only when State is Installed,
        /// and its result becomes the return value.
        /// </summary>
        protected bool Activate()
        {
            return (State == BreakPointState.Installed) && InternalActivate();
        }

        protected bool AppendToActivate(IDebugStateJob debugStateJob)
        {
            return (State == BreakPointState.Installed) && InternalAppendToActivate(debugStateJob);
        }

        protected bool Deactivate()
        {
            return (State == BreakPointState.Active) && InternalDeactivate();
        }

        protected bool Deinstall()
        {
            // Deinstall is the only guard that accepts two states, so an active breakpoint can be
            // removed without deactivating it first.
            return ((State == BreakPointState.Installed) || (State == BreakPointState.Active)) && InternalDeinstall();
        }

        protected bool Install(IBreakPoint breakpoint)
        {
            return (State == BreakPointState.None) && InternalInstall(breakpoint);
        }

        /// <summary>
        /// Raising the event with no subscribers does nothing.
        /// </summary>
        protected void OnStateResult(object sender, JobResultArgs args)
        {
            if (this.JobResult != null)
            {
                this.JobResult(sender, args);
            }
        }

        protected abstract void HandleJobResult(object sender, JobResultArgs args);

        /// <summary>
        /// When these hooks are reached through the guards above, State has already been checked
        /// against the required value.
        /// </summary>
        protected abstract bool InternalInstall(IBreakPoint breakpoint);

        protected abstract bool InternalDeinstall();

        protected abstract bool InternalActivate();

        protected abstract bool InternalDeactivate();

        protected abstract bool InternalAppendToActivate(IDebugStateJob debugStateJob);

        /// <summary>
        /// No state check precedes these two, because the interface calls them directly.
        /// </summary>
        protected abstract void SwitchOff(SwitchReadyCallback switchReadyCallback, out IBreakpointState breakpointState);

        protected abstract void SwitchOn(IBreakPoint breakpoint, SwitchReadyCallback switchReadyCallback);
        #endregion

        /// <summary>
        /// Being private, the event can be raised by subclasses only through OnStateResult.
        /// </summary>
        private event JobResultHandler JobResult;
    }
}
