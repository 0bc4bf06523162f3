/*
 * Removes the selected breakpoints, and serves through its protected constructor as the base of
 * the remove-all variant.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class DeleteBreakpoint : BreakpointCommandBase
	{
		#region structure

		public static readonly string CommandID = "IECPL.BlockEditorFrame.Breakpoint.Delete";
		private static readonly string IconID = "ICO_PE_TcBpRemove";

		#endregion

		#region constructor

		public DeleteBreakpoint(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		/// <summary>
		/// Lets subclasses reuse this behaviour under their own command ID and icon.
		/// </summary>
		protected DeleteBreakpoint(IBreakpointLogic breakpointLogic, string commandID, string iconID)
			: base(breakpointLogic, commandID, iconID)
		{
		}

		#endregion

        #region private methods

        /// <summary>
        /// Active when at least one item is selected, taken from the command objects if there are
        /// any, else from the logic's selection.
        /// </summary>
        protected override bool IsActive(ICommand command)
		{
			return this.GetSelectedBreakpoints(command) != null && this.GetSelectedBreakpoints(command).Count > 0;
		}

		/// <summary>
		/// Removes exactly the breakpoints behind the selected items, in selection order.
		/// </summary>
		protected override IBreakpointResult DoExecute(ICommand command)
		{
			return this.BreakpointService.RemoveBreakpoints(this.GetSelectedBreakpointsInfo(command));
		}

		#endregion
	}
}
