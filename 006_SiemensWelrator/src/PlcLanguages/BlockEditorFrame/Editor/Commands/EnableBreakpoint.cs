/*
 * While online, enables the selected breakpoints, and serves as the base of the enable-all
 * variant.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class EnableBreakpoint : BreakpointCommandBase
	{
		#region structure

		public static readonly string CommandID = "IECPL.BlockEditorFrame.Breakpoint.Enable";
		private static readonly string IconID = "ICO_PE_TcBpActivate";

		#endregion

		#region constructor

		public EnableBreakpoint(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		/// <summary>
		/// Used by EnableAllBreakpoints to run under its own ID and icon.
		/// </summary>
		protected EnableBreakpoint(IBreakpointLogic breakpointLogic, string commandID, string iconID)
			: base(breakpointLogic, commandID, iconID)
		{
		}

		#endregion

		#region private methods

		/// <summary>
		/// All four conditions must hold: online, no selected breakpoint has a call environment set
		/// in its block, at least one can be enabled, and the service state allows enabling.
		/// Example: two selected, one with a call environment set, make the command inactive even
		/// if the other could be enabled.
		/// </summary>
		protected override bool IsActive(ICommand command)
		{
			IBreakPoint[] selectedBreakpointsInfo = this.GetSelectedBreakpointsInfo(command);
			// Both selection checks run over every selected breakpoint before the offline test, so
			// they are evaluated even when offline.
			bool anyCallEnvironmentSet = selectedBreakpointsInfo.Any((IBreakPoint bp) => this.BreakpointService.IsCallEnvironmentSetInBlock(bp));

			bool anyCanBeEnabled = selectedBreakpointsInfo.Any((IBreakPoint bp) => bp.CanBeEnabled);

			// An empty selection makes anyCanBeEnabled false, so the command is inactive.
			return !this.ActualBreakpointLogic.IsOffline && !anyCallEnvironmentSet && anyCanBeEnabled && ((IBreakpointServiceState)this.BreakpointService).CanBreakpointBeEnabled;
		}

		/// <summary>
		/// Passes the whole selection, including any breakpoints that cannot be enabled.
		/// </summary>
		protected override IBreakpointResult DoExecute(ICommand command)
		{
			return this.BreakpointService.EnableBreakpoints(this.GetSelectedBreakpointsInfo(command));
		}

		#endregion
	}
}
