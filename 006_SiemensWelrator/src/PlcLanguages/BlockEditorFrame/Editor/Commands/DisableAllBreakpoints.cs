/*
 * While online, disables every breakpoint of the service, and is offered only when at least one
 * listed breakpoint can be disabled.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class DisableAllBreakpoints : DisableBreakpoint
	{
		public static readonly string CommandID = "IECPL.LanguageFrame.DisableAllBreakpoints";
		private static readonly string IconID = "ICO_PE_TcBpDeactivateAll";

		public DisableAllBreakpoints(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

        /// <summary>
        /// Offline always gives false; an empty list also gives false because Any finds nothing.
        /// </summary>
        protected override bool IsActive(ICommand command)
		{
			bool result = false;
			if (this.AllBreakpoints != null && !this.ActualBreakpointLogic.IsOffline)
			{
                result = this.AllBreakpoints.Any((IBreakPoint bp) => bp.CanBeDisabled);
			}
			return result;
		}

		/// <summary>
		/// Takes the list from the service, not the logic's AllBreakpoints that IsActive inspected.
		/// </summary>
		protected override IBreakpointResult DoExecute(ICommand command)
		{
			return this.BreakpointService.DisableBreakpoints(this.BreakpointService.BreakPointList);
		}
	}

}
