/*
 * Removes every breakpoint the logic lists, whatever the selection; it reuses DeleteBreakpoint's
 * protected constructor for its own ID and icon but replaces both hooks.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class DeleteAllBreakpoints : DeleteBreakpoint
	{
		#region structure

		public static readonly string CommandID = "IECPL.LanguageFrame.DeleteAllBreakpoints";
		private static readonly string IconID = "ICO_PE_TcBpRemoveAll";

		#endregion

		#region constructor

		public DeleteAllBreakpoints(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		#endregion

		#region private methods


		/// <summary>
		/// Active whenever at least one breakpoint exists; the selection plays no part.
		/// </summary>
		protected override bool IsActive(ICommand command)
		{
			return this.AllBreakpoints != null && this.AllBreakpoints.Length != 0;
		}

		/// <summary>
		/// Passes the whole list, which AllBreakpoints guarantees is not null.
		/// </summary>
		protected override IBreakpointResult DoExecute(ICommand command)
		{
			return this.BreakpointService.RemoveBreakpoints(this.AllBreakpoints);
		}

		#endregion
	}
}
