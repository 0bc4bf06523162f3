/*
 * Removes the selected breakpoints, or every listed breakpoint when nothing is selected.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class DeleteAllOrSelectedBreakpoints : BreakpointCommandBase
	{
		public static readonly string CommandID = "IECPL.LanguageFrame.DeleteAllOrSelectedBreakpoints";
		private static readonly string IconID = "ICO_PE_TcBpRemoveAll";

		public DeleteAllOrSelectedBreakpoints(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		/// <summary>
		/// Active as soon as any breakpoint exists, even with nothing selected, because execution
		/// then falls back to the full list.
		/// </summary>
		protected override bool IsActive(ICommand command)
		{
			return this.AllBreakpoints != null && this.AllBreakpoints.Length != 0;
		}

		/// <summary>
		/// Example: with five breakpoints and two selected, the two are removed; with none
		/// selected, all five are removed.
		/// </summary>
		protected override IBreakpointResult DoExecute(ICommand command)
		{
			IBreakPoint[] selectedBreakpointsInfo = this.GetSelectedBreakpointsInfo(command);
			if (selectedBreakpointsInfo == null || selectedBreakpointsInfo.Length == 0)
			{
				selectedBreakpointsInfo = this.AllBreakpoints;
			}

			return this.BreakpointService.RemoveBreakpoints(selectedBreakpointsInfo);
		}
	}

}
