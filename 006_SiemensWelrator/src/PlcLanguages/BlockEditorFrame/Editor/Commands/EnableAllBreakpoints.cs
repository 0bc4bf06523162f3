/*
 * While online, enables every breakpoint in the service's sorted list when the online interlock
 * allows it.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class EnableAllBreakpoints : EnableBreakpoint
	{
		#region structure

		public static readonly string CommandID = "IECPL.LanguageFrame.EnableAllBreakpoints";
		private static readonly string IconID = "ICO_PE_TcBpActivateAll";

		#endregion

		#region constructor

		public EnableAllBreakpoints(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		#endregion

		#region private methods

		/// <summary>
		/// There is no check for an empty list; AllBreakpoints is never null, so the offline state
		/// and the interlock decide.
		/// </summary>
		protected override bool IsActive(ICommand command)
		{
			return this.AllBreakpoints != null && !this.ActualBreakpointLogic.IsOffline && this.ActualBreakpointLogic.OnlineInterlock.EnabledAllBreakpointsCanBeExecuted();
		}

		/// <summary>
		/// Uses the service's sorted list, so the service receives the breakpoints in that order.
		/// </summary>
		protected override IBreakpointResult DoExecute(ICommand command)
		{
			return this.BreakpointService.EnableBreakpoints(this.BreakpointService.SortedBreakPointList);
		}

		#endregion
	}
}
