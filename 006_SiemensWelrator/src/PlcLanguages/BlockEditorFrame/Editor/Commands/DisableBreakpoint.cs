/*
 * While online, disables the selected breakpoints, and serves as the base of the disable-all
 * variant.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class DisableBreakpoint : BreakpointCommandBase
	{
		public static readonly string CommandID = "IECPL.BlockEditorFrame.Breakpoint.Disable";
		private static readonly string IconID = "ICO_PE_TcBpDeactivate";

		public DisableBreakpoint(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		/// <summary>
		/// Used by DisableAllBreakpoints to run under its own ID and icon.
		/// </summary>
		protected DisableBreakpoint(IBreakpointLogic breakpointLogic, string commandID, string iconID)
			: base(breakpointLogic, commandID, iconID)
		{
		}

		/// <summary>
		/// Active when online, something is selected and at least one selected breakpoint can be
		/// disabled. Example: with two selected, only one of which can be disabled, the command is
		/// still active and both are passed to the service.
		/// </summary>
		protected override bool IsActive(ICommand command)
		{
			bool isActive = false;
			if (!this.ActualBreakpointLogic.IsOffline && this.IsThereAnySelection(command))
			{
				IBreakPoint[] selectedBreakpointsInfo = this.GetSelectedBreakpointsInfo(command);
				isActive = selectedBreakpointsInfo.Any((IBreakPoint bp) => bp.CanBeDisabled);
			}

			return isActive;
		}

		protected override IBreakpointResult DoExecute(ICommand command)
		{
			return this.BreakpointService.DisableBreakpoints(this.GetSelectedBreakpointsInfo(command));
		}
	}
}
