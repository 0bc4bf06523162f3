/*
 * Runs a stored action with a fixed breakpoint argument the next time a watched breakpoint is
 * switched or changed. Each subscribe method attaches a handler that removes itself before
 * invoking the action, so each subscription fires at most once. Subscribing to both events can run
 * the action twice. Both subscribe methods cast the breakpoint to BreakpointInfo.
 */
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.BlockInterface.Internal.Devices;
using Siemens.Welrator.Lang.Block.Compiler.Internal.Debug;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
	internal class DelayedBreakpointAction
	{
		private readonly System.Action<BreakpointInfo> m_Action;

		/// <summary>
		/// This is the argument passed to the action, and it may differ from the breakpoint whose
		/// event triggers it.
		/// </summary>
		private readonly BreakpointInfo m_ParameterBreakpoint;

		public DelayedBreakpointAction(System.Action<BreakpointInfo> action, BreakpointInfo parameterBreakpoint)
		{
			this.m_Action = action;
			this.m_ParameterBreakpoint = parameterBreakpoint;
		}

		public void SubscribeToSwitchEvent(IBreakPoint breakpoint)
		{
			((BreakpointInfo)breakpoint).BreakpointSwitchEvent += this.Breakpoint_BreakpointSwitchEvent;
		}

		public void SubscribeToChangeEvent(IBreakPoint breakpoint)
		{
			((BreakpointInfo)breakpoint).BreakpointChangedEvent += this.Breakpoint_BreakpointChangedEvent;
		}

		private void Breakpoint_BreakpointSwitchEvent(IBreakPoint breakpoint, bool on)
		{
			((BreakpointInfo)breakpoint).BreakpointSwitchEvent -= this.Breakpoint_BreakpointSwitchEvent;
			this.m_Action(this.m_ParameterBreakpoint);
		}

		private void Breakpoint_BreakpointChangedEvent(IBreakPoint breakpoint, ChangeType changeType)
		{
			((BreakpointInfo)breakpoint).BreakpointChangedEvent -= this.Breakpoint_BreakpointChangedEvent;
			this.m_Action(this.m_ParameterBreakpoint);
		}
	}
}
