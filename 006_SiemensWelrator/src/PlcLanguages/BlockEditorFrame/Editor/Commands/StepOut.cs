/*
 * Step-out command that is enabled only while halted and when step out, runs and steps, and single
 * stepping are all possible. Executing it calls StepOut on the breakpoint service and returns that
 * result.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    internal class StepOut : BreakpointCommandBase
    {
        public static readonly string CommandID = "IECPL.BlockEditorFrame.Breakpoint.StepOut";
        private static readonly string IconID = "ICO_PE_TbLineStepOut";

        public StepOut(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, IconID)
        { }

        protected override bool IsActive(ICommand command)
        {
            // All four conditions must hold; StepOver checks the same set except
            // IsStepOutPossible.
            return ActualBreakpointLogic.IsHalted &&
                ActualBreakpointLogic.IsStepOutPossible &&
                ActualBreakpointLogic.AreRunsAndStepsAvailable &&
                ActualBreakpointLogic.IsSingleStepPossible;
        }

        protected override IBreakpointResult DoExecute(ICommand command)
        {
            return BreakpointService.StepOut();
        }
    }
}
