/*
 * Step-into command that is enabled only while halted and when step into, runs and steps, and
 * single stepping are all possible. Executing it calls StepInto on the breakpoint service and
 * returns that result.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    internal class StepInto : BreakpointCommandBase
    {
        public static readonly string CommandID = "IECPL.BlockEditorFrame.Breakpoint.StepInto";
        private static readonly string IconID = "ICO_PE_TbLineStepInto";

        public StepInto(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, IconID)
        { }

        protected override bool IsActive(ICommand command)
        {
            // All four conditions must hold; StepOver checks the same set except
            // IsStepIntoPossible.
            return ActualBreakpointLogic.IsHalted &&
                ActualBreakpointLogic.IsStepIntoPossible &&
                ActualBreakpointLogic.AreRunsAndStepsAvailable &&
                ActualBreakpointLogic.IsSingleStepPossible;
        }

        protected override IBreakpointResult DoExecute(ICommand command)
        {
            return BreakpointService.StepInto();
        }
    }
}
