using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command that deletes, enables and disables all breakpoints.
    /// </summary>
    internal class RemoveEnableDisableAllBreakpointsGroup : BreakpointCommandBase
    {
        /// <summary>
        /// The command ID of the toggle command.
        /// <seealso cref="BreakpointLogic#s_RemoveEnableDisableAllBreakpointsGroup"/> 
        /// </summary>
        public static readonly string CommandID = "IECPL.LanguageFrame.RemoveEnableDisableAllBreakpointsGroup";
        /// <summary>
        /// Default icon shows remove-all, matching the delete that is chosen unless the debug state
        /// selects otherwise.
        /// </summary>
        private static readonly string DefaultIconID = "ICO_PE_TcBpRemoveAll";

        public RemoveEnableDisableAllBreakpointsGroup(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, DefaultIconID)
        { }

        /// <summary>
        /// Indicates whether the command is enabled within the code editors
        /// </summary>
        protected override bool IsActive(ICommand command)
        {
            return AllBreakpoints != null && AllBreakpoints.Length > 0;
        }

        /// <summary>
        /// Provides the actual breakpoint command for enabling, disabling and deleting all breakpoints.
        /// </summary>
        protected override BreakpointCommandBase GetActiveBreakpointCommand(ICommand command)
        {
            // Delete is the default and is the only choice when the program is neither online nor
            // halted.
            BreakpointCommandBase result = new DeleteAllBreakpoints(ActualBreakpointLogic);

            // While the program runs, disabling is preferred once every breakpoint is active; any
            // breakpoint that can be enabled chooses enabling.
            if (ActualBreakpointLogic.IsOnline) // if we are in Online mode
            {
                // because of the event driven communication, the breakpoint can be other way round
                // perhaps the image will be updated, next TCP Reply gets processed and
                // the breakpoints are in the original state, so that the command is disabled, yet
                if (AllBreakpoints.Any(bp => bp.CanBeDisabled) && !AllBreakpoints.Any(bp => bp.CanBeEnabled))
                {
                    // do not use clear selection command here, because it would confuse the user
                    // perhaps the command is disabled, since all breakpoints are disabled
                    result = new DisableAllBreakpoints(ActualBreakpointLogic);
                }
                else if (AllBreakpoints.Length == 0 || AllBreakpoints.Any(bp => bp.CanBeEnabled))
                {
                    // this can happen while dnd or in a theoretical case of executing a command,
                    // where the breakpoint is deleted or the state is changed
                    result = new EnableAllBreakpoints(ActualBreakpointLogic);
                }
            }
            else if (ActualBreakpointLogic.IsHalted)
            {
                // because of the event driven communication, the breakpoint can be other way round
                // perhaps the image will be updated, next TCP Reply gets processed and
                // the breakpoints are in the original state, so that the command is disabled, yet
                if (AllBreakpoints.Any(bp => bp.CanBeEnabled) && !AllBreakpoints.Any(bp => bp.CanBeDisabled))
                {
                    // Every breakpoint is inactive here, so enabling is the only useful action.
                    result = new EnableAllBreakpoints(ActualBreakpointLogic);
                }
                else if (AllBreakpoints.Length == 0 || AllBreakpoints.Any(bp => bp.CanBeDisabled))
                {
                    // At least one breakpoint is active, so disabling is chosen even if others are
                    // inactive.
                    result = new DisableAllBreakpoints(ActualBreakpointLogic);
                }

            }
            return result;
        }
    }
}
