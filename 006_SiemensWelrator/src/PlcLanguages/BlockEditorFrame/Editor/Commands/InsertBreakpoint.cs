using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command that inserts new breakpoints.
    /// </summary>
    internal class InsertBreakpoint : BreakpointCommandBase
    {
        /// <summary>
        /// The command ID of the insert command.
        /// <seealso cref="BreakpointLogic#s_InsertBreakpointCommand"/>
        /// </summary>
        public static readonly string CommandID = "IECPL.BlockEditorFrame.Breakpoint.Insert";
        /// <summary>
        /// Same icon as the insert/delete toggle, because both start by setting a breakpoint.
        /// </summary>
        private static readonly string IconID = "ICO_PE_TcBpSet";

        public InsertBreakpoint(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, IconID)
        {}

        /// <summary>
        /// Indicates whether the command is enabled within the code editors
        /// </summary>
        protected override bool IsActive(ICommand command)
        {
            return true;
        }

        protected override ICommand GetEditorCommand(ICommand command)
        {
            // Insertion is delegated to the editor command target, which knows the cursor
            // position.
            ICommand subCommand = ActualBreakpointLogic.CommandProcessor.CreateCommand(BreakpointLogic.s_InsertBreakpointCommand);
            subCommand.CommandTarget = ActualBreakpointLogic.EditorCommandTarget;
            return subCommand;
        }

    }
}
