/*
 * Represents a breakpoint that has been invalidated because it lies in an open call path. The
 * state it replaced is kept in OriginalBreakpointState. It reports itself as a visible, normal
 * breakpoint with the invalidated qualifier and a call-path message id, and as not installed, not
 * enabled-able and not disabled-able. Install, activate, deactivate and append throw
 * InvalidOperationException, while deinstall returns false. Switching off hands back this same
 * state, and switching on and job results do nothing.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
	/// <summary>
	/// Breakpoint is invalidated as it is in an open call path.
	/// </summary>
	internal class BlockedBreakpointState : BreakpointStateBase
	{
		/// <summary>
		/// The wrapped state, assigned only by the constructor and never null after construction.
		/// </summary>
		public IBreakpointState OriginalBreakpointState
		{
			get;
			private set;
		}

		public BlockedBreakpointState(IBreakpointState originalBreakpointState)
		{
			// Rejects null so that OriginalBreakpointState can be read without a check.
			if (originalBreakpointState == null)
			{
				throw new ArgumentNullException("originalBreakpointState");
			}

			OriginalBreakpointState = originalBreakpointState;
		}

		protected override BreakPointState State
		{
			get
			{
				return BreakPointState.InvalidatedQualifier;
			}
		}

		protected override bool SwitchedOff
		{
			get
			{
				return false;
			}
		}

		protected override bool Temporary
		{
			get
			{
				return false;
			}
		}

		protected override bool ContinuousActiveStateInHalt
		{
			get
			{
				return false;
			}
		}

		protected override bool TriggerAfterAddress
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Stays visible although invalidated, so the blocked breakpoint is still shown together
		/// with MessageId.
		/// </summary>
		protected override bool IsVisible
		{
			get
			{
				return true;
			}
		}

		protected override BreakpointType BreakpointType
		{
			get
			{
				return BreakpointType.Normal;
			}
		}

		protected override string MessageId
		{
			get
			{
				return "BL_BREAKPOINT_INVALIDATED_BECAUSE_OF_CALLPATH";
			}
		}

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
			get { return false; }
		}

		protected override bool IsReallyInstalledOnDevice
		{
			get { return false; }
		}

		/// <summary>
		/// Ignored, since this state never issues install or activate jobs of its own.
		/// </summary>
		protected override void HandleJobResult(object sender, JobResultArgs args)
		{
		}

		/// <summary>
		/// Throws rather than returning false, so callers must check the state before installing.
		/// </summary>
		protected override bool InternalInstall(IBreakPoint breakpoint)
		{
			throw new InvalidOperationException("This breakpoint cannot not be installed.");
		}

		/// <summary>
		/// Unlike the other operations, deinstall does not throw and just reports that nothing was
		/// removed.
		/// </summary>
		protected override bool InternalDeinstall()
		{
			return false;
		}

		protected override bool InternalActivate()
		{
			throw new InvalidOperationException("This breakpoint cannot not be activated.");
		}

		protected override bool InternalDeactivate()
		{
			throw new InvalidOperationException("This breakpoint cannot not be deactivated.");
		}

		protected override bool InternalAppendToActivate(IDebugStateJob debugStateJob)
		{
			throw new InvalidOperationException("This breakpoint cannot not be appended to .");
		}

		/// <summary>
		/// Leaves the state unchanged by returning itself, and never invokes switchReadyCallback.
		/// </summary>
		protected override void SwitchOff(SwitchReadyCallback switchReadyCallback, out IBreakpointState breakpointState)
		{
			breakpointState = this;
		}

		/// <summary>
		/// Does nothing and never invokes switchReadyCallback, so a caller waiting on it gets no
		/// signal.
		/// </summary>
		protected override void SwitchOn(IBreakPoint breakpoint, SwitchReadyCallback switchReadyCallback)
		{

		}
	}
}
