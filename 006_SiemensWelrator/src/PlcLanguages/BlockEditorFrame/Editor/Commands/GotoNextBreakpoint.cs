/*
 * Moves the breakpoint selection on to the next breakpoint. BreakpointCommandBase takes the
 * command and icon IDs and carries out the rest of execution.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    internal class GotoNextBreakpoint : BreakpointCommandBase
    {
        public static readonly string CommandID = "IECPL.LanguageFrame.GotoNextBreakpoint";
        private static readonly string IconID = "ICO_PE_TcBpGotoNext";

        public GotoNextBreakpoint(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

        protected override bool IsActive(ICommand command)
        {
            // The command is active only when exactly one breakpoint is selected and more than one
            // exists; for example, one selected out of three is active, but one out of one is not.
            return GetSelectedBreakpoints(command) != null && GetSelectedBreakpoints(command).Count == 1 && AllBreakpoints.Length > 1;
        }

        protected override IBreakpointResult DoExecute(ICommand command)
        {
            // The selection moves first, and the base DoExecute then produces the result.
            ActualBreakpointLogic.SelectNextBreakpoint();
            return base.DoExecute(command);
        }
    }
}
