using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command that enables and disables the selected breakpoints at the same time (de/activation toggles).
    /// </summary>
    internal class EnableDisableBreakpointToggle : BreakpointCommandBase
    {
        /// <summary>
        /// The command ID of the toggle command.
        /// <seealso cref="BreakpointLogic#s_EnableDisableBreakpointCommand"/>
        ///  </summary>
        public static readonly string CommandID = "IECPL.LanguageFrame.EnableDisableBreakpointToggle";
        /// <summary>
        /// Icon shown when no sub-command supplies its own icon.
        /// </summary>
        private static readonly string DefaultIconID = "ICO_PE_TcBpActivate";

        public EnableDisableBreakpointToggle(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, DefaultIconID)
        {}

        /// <summary>
        /// Indicates whether the command is enabled within the code editors
        /// </summary>
        protected override bool IsActive(ICommand command)
        {
            // Offline there is no controller state to toggle, so the command stays disabled even
            // with a selection.
            return !ActualBreakpointLogic.IsOffline && IsThereAnySelection(command);
        }

        /// <summary>
        /// Provides the actual breakpoint command.
        /// </summary>
        protected override BreakpointCommandBase GetActiveBreakpointCommand(ICommand command)
        {
            // Stays null when the block editor itself handles breakpoints; GetEditorCommand then
            // supplies the command instead.
            BreakpointCommandBase result = null;

            // A block editor view routes the toggle through its own editor command, so no concrete
            // breakpoint command is chosen here.
            var editorWithBreakpoints = ActualBreakpointLogic.ActualView as BlockEditorControlBase;
            if (editorWithBreakpoints is not null)
            {
                return result;
            }

            // With a selection, one breakpoint that can still be enabled is enough to choose
            // enabling; only when none can be enabled are they all disabled.
            if (IsThereAnySelection(command))
            {
                // do not use clear selection command here, because it would confuse the user
                // perhaps the command is disabled, since at least one breakpoint is deactivated
                if (GetSelectedBreakpointsInfo(command).Any(bp => bp.CanBeEnabled))
                {
                    // Mixed selections are enabled first, so a second toggle is needed before they
                    // are disabled.
                    result = new EnableBreakpoint(ActualBreakpointLogic);
                }
                else
                {
                    result = new DisableBreakpoint(ActualBreakpointLogic);
                }
            }
            else
            {
                // can happen while dnd
                result = new EnableBreakpoint(ActualBreakpointLogic);
            }

            return result;
        }

        /// <summary>
        /// Only a block editor view gets a sub-command; every other view uses
        /// GetActiveBreakpointCommand and receives null here.
        /// </summary>
        protected override ICommand GetEditorCommand(ICommand command)
        {
            var editorWithBreakpoints = ActualBreakpointLogic.ActualView as BlockEditorControlBase;
            if (editorWithBreakpoints is not null)
            {
                // The sub-command is aimed at the editor's command target so the editor applies
                // the toggle at its own selection.
                ICommand subCommand = ActualBreakpointLogic.CommandProcessor.CreateCommand(BreakpointLogic.s_EnableDisableBreakpointCommand);
                subCommand.CommandTarget = ActualBreakpointLogic.EditorCommandTarget;
                return subCommand;
            }

            return null;
        }

    }
}
