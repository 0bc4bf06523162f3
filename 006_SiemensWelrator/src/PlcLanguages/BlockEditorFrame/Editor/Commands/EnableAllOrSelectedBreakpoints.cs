/*
 * While online, enables the selected breakpoints, or all breakpoints in the service's sorted list
 * when nothing is selected.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class EnableAllOrSelectedBreakpoints : BreakpointCommandBase
	{
		public static readonly string CommandID = "IECPL.LanguageFrame.EnableAllOrSelectedBreakpoints";
		private static readonly string IconID = "ICO_PE_TcBpActivateAll";

		public EnableAllOrSelectedBreakpoints(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		/// <summary>
		/// Mirrors the disable variant using CanBeEnabled: no selection needs any listed breakpoint
		/// that can be enabled, while a selection needs every selected one to be enableable.
		/// Example: two selected, both enableable, give true; adding a third that is not gives
		/// false.
		/// </summary>
		protected override bool IsActive(ICommand command)
		{
			bool result = false;
			if (this.AllBreakpoints != null && this.AllBreakpoints.Length != 0 && !this.ActualBreakpointLogic.IsOffline)
			{
				bool canBeEnabled = false;
				if (this.GetSelectedBreakpoints(command).Count == 0)
				{
					canBeEnabled = this.AllBreakpoints.Any((IBreakPoint bp) => bp.CanBeEnabled);
					result = canBeEnabled;
				}
				else
				{
					if (this.GetSelectedBreakpointsInfo(command).Length != 0)
					{
						result = this.GetSelectedBreakpointsInfo(command).All((IBreakPoint bp) => bp.CanBeEnabled);
                        return result;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The fallback takes the service's sorted list instead of AllBreakpoints, unlike the
		/// delete and disable variants.
		/// </summary>
		protected override IBreakpointResult DoExecute(ICommand command)
		{
			IBreakPoint[] selectedBreakpointsInfo = this.GetSelectedBreakpointsInfo(command);
			if (selectedBreakpointsInfo == null || selectedBreakpointsInfo.Length == 0)
			{
				selectedBreakpointsInfo = this.BreakpointService.SortedBreakPointList;
			}
			return this.BreakpointService.EnableBreakpoints(selectedBreakpointsInfo);
		}
	}

}
