/*
 * Continue-execution command that is enabled only while execution is halted and runs and steps are
 * available. Executing it calls Run on the breakpoint service and returns that result.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    internal class Run : BreakpointCommandBase
    {
        public static readonly string CommandID = "IECPL.BlockEditorFrame.Breakpoint.Run";
        private static readonly string IconID = "ICO_PE_TcBpContinueExecution";

        public Run(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, IconID)
        { }

        protected override bool IsActive(ICommand command)
        {
            // Both flags come from the shared breakpoint logic, so the enabled state follows its
            // current debug state.
            return ActualBreakpointLogic.IsHalted &&
                ActualBreakpointLogic.AreRunsAndStepsAvailable;
        }

        protected override IBreakpointResult DoExecute(ICommand command)
        {
            return BreakpointService.Run();
        }
    }
}
