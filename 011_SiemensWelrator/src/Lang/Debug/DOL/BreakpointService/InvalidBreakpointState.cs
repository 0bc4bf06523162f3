/*
 * Represents a breakpoint without a working setup. It reports a fixed Error state, the message id
 * BL_BREAKPOINT_INVALID and fixed answers for every query. Job results and switching are accepted
 * without effect, so the service can keep handling it like any other state. Install, activate,
 * append-to-activate and deactivate throw an InvalidOperationException. Deinstall is the one
 * device operation that only returns false, so removal paths can call it without failing.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// This <see cref="BreakpointStateBase"/> will thrown, if an invalid <see cref="IBreakpoint"/> was initialized. So
    /// there is no connection to a breakpoint, to a device, etc. but it works with all methods and params.
    /// </summary>
    internal class InvalidBreakpointState : BreakpointStateBase
    {
        #region IBreakpointState members

        protected override PLDebug.BreakPointState State
        {
            get
            {
                return PLDebug.BreakPointState.Error;
            }
        }

        /// <summary>
        /// Reports not switched off, so an invalid breakpoint is never treated as one that was
        /// deliberately turned off.
        /// </summary>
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
            get { return false; }
        }

        protected override bool TriggerAfterAddress
        {
            get { return false; }
        }

        /// <summary>
        /// The only boolean query in this class that answers true.
        /// </summary>
        protected override bool IsVisible
        {
            get { return true; }
        }

        protected override BreakpointType BreakpointType
        {
            get { return BreakpointType.Normal; }
        }

        protected override string MessageId
        {
            get
            {
                return "BL_BREAKPOINT_INVALID";
            }
        }

        /// <summary>
        /// Enabling and disabling are both refused, so the enable checks can never move this
        /// breakpoint out of its Error state.
        /// </summary>
        protected override bool CanBeEnabled
        {
            get
            {
                return false;
            }
        }

        protected override bool CanBeDisabled
        {
            get
            {
                return false;
            }
        }

        protected override bool IsInAnInstalledState
        {
            get
            {
                return false;
            }
        }

        protected override bool IsReallyInstalledOnDevice
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Results are ignored; this state starts no job of its own, since install and activate
        /// throw.
        /// </summary>
        protected override void HandleJobResult(object sender, PLDebug.JobResultArgs args)
        {
            //nothing to do
        }

        protected override bool InternalInstall(PLDebug.IBreakPoint breakpoint)
        {
            throw new InvalidOperationException("This breakpoint cannot not be installed.");
        }

        /// <summary>
        /// Returns false instead of throwing, so removing an invalid breakpoint fails quietly while
        /// the other device operations throw.
        /// </summary>
        protected override bool InternalDeinstall()
        {
            return false;
        }

        protected override bool InternalActivate()
        {
            throw new InvalidOperationException("This breakpoint cannot not be activated.");
        }

        protected override bool InternalAppendToActivate(PLDebug.IDebugStateJob debugStateJob)
        {
            throw new InvalidOperationException("This breakpoint cannot not be appended to .");
        }

        /// <summary>
        /// Hands back this same instance without calling the callback. After switching off, the
        /// breakpoint is therefore still in this invalid state, and the out value is the caller's
        /// only result.
        /// </summary>
        protected override void SwitchOff(SwitchReadyCallback switchReadyCallback, out IBreakpointState breakpointState)
        {
            breakpointState = this;
            //switchReadyCallback is not used in this case
        }

        /// <summary>
        /// Leaves the state unchanged and ignores the breakpoint argument as well as the callback.
        /// </summary>
        protected override void SwitchOn(PLDebug.IBreakPoint breakpoint, SwitchReadyCallback switchReadyCallback)
        {
            //nothing to do
            //switchReadyCallback is not used in this case
        }

        protected override bool InternalDeactivate()
        {
            throw new InvalidOperationException("This breakpoint cannot not be deactivated.");
        }
        #endregion
    }
}
