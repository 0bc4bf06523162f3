/*
 * Step-over command that is enabled only while halted with runs, steps and single stepping
 * available. Executing it calls Step on the breakpoint service, not a dedicated step-over method,
 * and returns that result.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    internal class StepOver : BreakpointCommandBase
    {
        public static readonly string CommandID = "IECPL.BlockEditorFrame.Breakpoint.StepOver";
        private static readonly string IconID = "ICO_PE_TbLineStepOver";

        public StepOver(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, IconID)
        { }

        protected override bool IsActive(ICommand command)
        {
            // Unlike StepInto and StepOut, no extra per-direction condition is checked here.
            return ActualBreakpointLogic.IsHalted &&
                ActualBreakpointLogic.AreRunsAndStepsAvailable &&
                ActualBreakpointLogic.IsSingleStepPossible;
        }

        protected override IBreakpointResult DoExecute(ICommand command)
        {
            return BreakpointService.Step();
        }
    }
}
