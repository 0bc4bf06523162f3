/*
 * While online, disables the selected breakpoints, or all listed breakpoints when nothing is
 * selected.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class DisableAllOrSelectedBreakpoints : BreakpointCommandBase
	{
		public static readonly string CommandID = "IECPL.LanguageFrame.DisableAllOrSelectedBreakpoints";
		private static readonly string IconID = "ICO_PE_TcBpDeactivateAll";

		public DisableAllOrSelectedBreakpoints(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		/// <summary>
		/// With no selection it is active if any listed breakpoint can be disabled; with a
		/// selection, every selected breakpoint must be able to be disabled. Example: three
		/// selected, one of which cannot be disabled, make it inactive even though the other two
		/// could be.
		/// </summary>
		protected override bool IsActive(ICommand command)
		{
			bool result = false;
			if (this.AllBreakpoints != null && this.AllBreakpoints.Length != 0 && !this.ActualBreakpointLogic.IsOffline)
			{
				bool canBeDisabled = false;
				if (this.GetSelectedBreakpoints(command).Count == 0)
				{
                    canBeDisabled = this.AllBreakpoints.Any((IBreakPoint bp) => bp.CanBeDisabled);
                    result = canBeDisabled;
				}
				else
				{
					if (this.GetSelectedBreakpointsInfo(command).Length != 0)
					{
                        result = this.GetSelectedBreakpointsInfo(command).All((IBreakPoint bp) => bp.CanBeDisabled);
                        return result;
					}
				}
			}
			return result;
		}

		protected override IBreakpointResult DoExecute(ICommand command)
		{
			// Same fallback as the delete variant: an empty selection widens the target to
			// AllBreakpoints.
			IBreakPoint[] selectedBreakpointsInfo = this.GetSelectedBreakpointsInfo(command);
			if (selectedBreakpointsInfo == null || selectedBreakpointsInfo.Length == 0)
			{
				selectedBreakpointsInfo = this.AllBreakpoints;
			}
			return this.BreakpointService.DisableBreakpoints(selectedBreakpointsInfo);
		}
	}

}
