/*
 * Toggle command for breakpoints that either hands the work to the block editor or picks a
 * concrete insert or delete command itself. When the active view is a BlockEditorControlBase,
 * GetActiveBreakpointCommand yields null and GetEditorCommand builds the editor's toggle
 * sub-command aimed at the editor command target. For any other view it is the other way round,
 * and the current selection decides between insert and delete.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command that toggles breakpoints (insertion and deletion).
    /// </summary>
    internal class InsertDeleteBreakpointToggle : BreakpointCommandBase
    {
        /// <summary>
        /// The command ID of the toggle command.
        /// <seealso cref="BreakpointLogic#s_InsertDeleteBreakpointCommand"/>
        ///  </summary>
        public static readonly string CommandID = "IECPL.LanguageFrame.InsertDeleteBreakpointToggle";
        private static readonly string DefaultIconID = "ICO_PE_TcBpSet";

        public InsertDeleteBreakpointToggle(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, DefaultIconID)
        {}

        /// <summary>
        /// Indicates whether the command is enabled within the code editors
        /// </summary>
        protected override bool IsActive(ICommand command)
        {
            return true;
        }

        /// <summary>
        /// Provides the actual breakpoint command.
        /// </summary>
        protected override BreakpointCommandBase GetActiveBreakpointCommand(ICommand command)
        {
            // Null here selects the editor path, where GetEditorCommand supplies the command, so
            // both methods must test the same view condition.
            BreakpointCommandBase result = null;
            var editorWithBreakpoints = ActualBreakpointLogic.ActualView as BlockEditorControlBase;
            if (editorWithBreakpoints is not null)
            {
                return result;
            }

            // Any selected breakpoint, one or more, selects deletion, while a null or empty
            // selection selects insertion. Toggling with nothing selected therefore inserts.
            if (GetSelectedBreakpoints(command) != null && GetSelectedBreakpoints(command).Count > 0)
            {
                result = new DeleteBreakpoint(ActualBreakpointLogic);
            }
            else
            {
                result = new InsertBreakpoint(ActualBreakpointLogic);
            }

            return result;
        }

        protected override ICommand GetEditorCommand(ICommand command)
        {
            var editorWithBreakpoints = ActualBreakpointLogic.ActualView as BlockEditorControlBase;
            if (editorWithBreakpoints is not null)
            {
                // A new sub-command is created on each call and routed to the editor's command
                // target rather than executed here.
                ICommand subCommand = ActualBreakpointLogic.CommandProcessor.CreateCommand(BreakpointLogic.s_InsertDeleteBreakpointCommand);
                subCommand.CommandTarget = ActualBreakpointLogic.EditorCommandTarget;
                return subCommand;
            }

            return null;
        }

    }
}
