/*
 * Run-to-cursor command that does not execute anything itself; it builds the editor's
 * run-to-cursor sub-command aimed at the editor command target. It is enabled only when execution
 * is halted, runs and steps are available, and a run-to target is possible.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    internal class RunToCursor : BreakpointCommandBase
    {
        public static readonly string CommandID = "IECPL.PLFrame.Breakpoints.RunToCursor";
        private static readonly string IconID = "ICO_PE_TcBpRunToCursor";

        public RunToCursor(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, IconID)
        {
        }

        protected override bool IsActive(ICommand command)
        {
            return ActualBreakpointLogic.IsHalted &&
                ActualBreakpointLogic.AreRunsAndStepsAvailable &&
                ActualBreakpointLogic.IsRunToPossible;
        }

        protected override ICommand GetEditorCommand(ICommand command)
        {

            // GetEditorCommand repeats the enabled check, so a call while inactive yields null
            // rather than a sub-command.
            if (!this.IsActive(command))
            {
                return null;
            }

            ICommand subCommand = this.ActualBreakpointLogic.CommandProcessor.CreateCommand(BreakpointLogic.s_RunToCursorCommand);
            subCommand.CommandTarget = ActualBreakpointLogic.EditorCommandTarget;
            return subCommand;
        }
    }
}
