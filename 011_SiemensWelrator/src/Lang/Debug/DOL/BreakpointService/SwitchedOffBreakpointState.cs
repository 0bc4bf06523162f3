/*
 * Holds a breakpoint while it is switched off. It wraps the breakpoint's valid state and copies
 * that state's breakpoint state at construction. While off, install, deinstall, activate and
 * deactivate only change the local copy and raise StateResult, and nothing is sent to the device.
 * SwitchOn replays the copied state onto the wrapped state, which does the real device work. From
 * construction on, this object watches the wrapped state's results, and SwitchBack hands the
 * wrapped state to the stored callback once the replay completes or fails.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal class SwitchedOffBreakpointState : BreakpointStateBase
    {
        private PLDebug.BreakPointState m_State;
        /// <summary>
        /// Supplies TriggerAfterAddress, IsVisible and BreakpointType, and is the object handed to
        /// the callback on switching back.
        /// </summary>
        private IValidBreakpointState m_ValidBreakpointState;

        // Is set at SwitchOn, so that the switch cannot be aborted
        protected SwitchReadyCallback m_SwitchReadyCallback;

        public SwitchedOffBreakpointState(IValidBreakpointState validBreakpointState)
        {
            if (validBreakpointState == null)
            {
                throw new ArgumentNullException("validBreakpointState");
            }

            m_State = validBreakpointState.State;
            m_ValidBreakpointState = validBreakpointState;
            // The subscription stays until SwitchBack removes it, so the wrapped state's results
            // reach this object for as long as it is switched off.
            m_ValidBreakpointState.StateResult += ValidBreakpointState_StateResult;
        }

        #region IBreakpointState members

        protected override PLDebug.BreakPointState State
        {
            get
            {
                return m_State;
            }
        }

        protected override bool SwitchedOff
        {
            get { return true; }
        }

        protected override bool Temporary
        {
            get { return false; }
        }

        protected override bool ContinuousActiveStateInHalt
        {
            get { return false; }
        }

        protected override bool TriggerAfterAddress
        {
            get { return m_ValidBreakpointState.TriggerAfterAddress; }
        }

        protected override bool IsVisible
        {
            get { return m_ValidBreakpointState.IsVisible; }
        }

        protected override BreakpointType BreakpointType
        {
            get { return m_ValidBreakpointState.BreakpointType; }
        }

        protected override bool CanBeEnabled
        {
            get
            {
                // The enable and disable checks use the local copy, not the wrapped state, so they
                // follow the simulated install and activate steps.
                return BreakpointEnablerChecker.CanBeEnabled(State);
            }
        }

        protected override bool CanBeDisabled
        {
            get
            {
                return BreakpointEnablerChecker.CanBeDisabled(State);
            }
        }

        protected override bool IsInAnInstalledState
        {
            get
            {
                return ValidBreakpointState.IsAnInstalledState(State);
            }
        }

        protected override bool IsReallyInstalledOnDevice
        {
            get
            {
                // Always false, because nothing is placed on the device while switched off.
                return false;
            }
        }

        #endregion

        #region IBreakpointState methods

        protected override void HandleJobResult(object sender, PLDebug.JobResultArgs args)
        {
            // nothing to do
        }

        protected override bool InternalInstall(IBreakPoint breakpoint)
        {
            // Example: Install moves the copy to Installed and reports Installed. Activate then
            // moves it to Enabled, Deactivate brings it back to Installed, and Deinstall to
            // Disabled. Each step returns true.
            m_State = PLDebug.BreakPointState.Installed;
            OnStateResult(this, new PLDebug.JobResultArgs() { Result = JobResult.Installed });
            return true;
        }

        protected override bool InternalDeinstall()
        {
            m_State = PLDebug.BreakPointState.Disabled;
            OnStateResult(this, new PLDebug.JobResultArgs() { Result = JobResult.Deinstalled });
            return true;
        }

        protected override bool InternalActivate()
        {
            m_State = PLDebug.BreakPointState.Enabled;
            OnStateResult(this, new PLDebug.JobResultArgs() { Result = JobResult.Activated });
            return true;
        }

        /// <summary>
        /// The job is ignored; appending behaves exactly like InternalActivate.
        /// </summary>
        protected override bool InternalAppendToActivate(PLDebug.IDebugStateJob debugStateJob)
        {
            m_State = PLDebug.BreakPointState.Enabled;
            OnStateResult(this, new PLDebug.JobResultArgs() { Result = JobResult.Activated });
            return true;
        }

        protected override bool InternalDeactivate()
        {
            m_State = PLDebug.BreakPointState.Installed;
            OnStateResult(this, new PLDebug.JobResultArgs() { Result = JobResult.Deactivated });
            return true;
        }

        protected override void SwitchOff(SwitchReadyCallback switchReadyCallback, out IBreakpointState breakpointState)
        {
            // The breakpoint is already off, so it returns itself and, when a callback is given,
            // reports itself to it at once.
            breakpointState = this;
            if (switchReadyCallback != null)
            {
                switchReadyCallback(this);
            }
        }

        protected override void SwitchOn(PLDebug.IBreakPoint breakpoint, SwitchReadyCallback switchReadyCallback)
        {
            // Stored first, because a non-null callback marks a switch in progress for the result
            // handler and for SwitchBack.
            m_SwitchReadyCallback = switchReadyCallback;
            // Only an Installed copy over a Disabled wrapped state triggers an install. A failed
            // install sets the copy to Disabled, reports Deinstalled and switches back at once. A
            // successful install waits for the wrapped state's result.
            if (PLDebug.BreakPointState.Installed == m_State
                && m_ValidBreakpointState.State == PLDebug.BreakPointState.Disabled)
            {
                if (!m_ValidBreakpointState.Install(breakpoint))
                {
                    InternalDeinstall();
                    SwitchBack();
                }
            }
            else if (PLDebug.BreakPointState.Enabled == m_State)
            {
                m_ValidBreakpointState.Enable(breakpoint);
                //Result will be handled on Result-Event
            }
            else
            {
                // Any other combination needs no device work and switches back immediately.
                // Examples are a Disabled copy, or an Installed copy over a wrapped state that is
                // not Disabled.
                SwitchBack();
            }
        }

        protected virtual void ValidBreakpointState_StateResult(object sender, PLDebug.JobResultArgs args)
        {
            if (args == null)
            {
                return;
            }

            // An error makes the copy take the wrapped state's current state, ends the switch, and
            // only then forwards the error to this object's listeners.
            if (args.Result == PLDebug.JobResult.Error)
            {
                m_State = m_ValidBreakpointState.State;
                SwitchBack();
                OnStateResult(sender, args);
            }
            else
            {
                // For other results the switch ends once the wrapped state's State equals the
                // local copy. Example: the copy is Enabled and SwitchOn called Enable; when a
                // later result arrives while the wrapped state reads Enabled, the two match and
                // SwitchBack runs.
                if (m_SwitchReadyCallback != null && m_ValidBreakpointState.State == this.State)
                {
                    //Error while installing the breakpoint. Switched State is equal to the previous state.
                    SwitchBack();
                }
            }
        }

        protected virtual void SwitchBack()
        {
            // Unsubscribes before invoking the callback and then clears it. The callback therefore
            // runs at most once per SwitchOn, and later results of the wrapped state no longer
            // reach this object.
            m_ValidBreakpointState.StateResult -= ValidBreakpointState_StateResult;
            if (m_SwitchReadyCallback != null)
            {
                m_SwitchReadyCallback(m_ValidBreakpointState);
                m_SwitchReadyCallback = null;
            }
        }
        #endregion
    }
}
