using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// This command shows a taskcard window
    /// </summary>
    internal class ShowTaskcard : CommandBase
    {
        /// <summary>
        /// Command for showing the basic instructions browser
        /// </summary>
        internal const string CommandIDBasicInstructionsBrowser = "IECPL.BlockEditorFrame.ShowFrame.InstructionsBrowser";

        /// <summary>
        /// Command for showing the debugging (callstack) window
        /// </summary>
        internal const string CommandIDDebugging = "IECPL.BlockEditorFrame.ShowFrame.Debugging";

        /// <summary>
        /// The palette id for the basic instructions browser
        /// </summary>
        private const string c_PaletteIdBasicInstructionsBrowser = "BaseLanguage.BasicInstructionsBrowser";

        /// <summary>
        /// The palette id for the debugging (callstack) window
        /// </summary>
        private const string c_PaletteIdDebugging = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.CallStack";

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowTaskcard"/> class.
        /// </summary>
        /// <param name="editorLogic">The editor logic.</param>
        public ShowTaskcard(IBlockEditorLogic editorLogic)
            : base(editorLogic)
        {
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>
        /// A command result as result of this execution
        /// </returns>
        public override CommandResult Execute(ICommand command)
        {
            // A null command is skipped instead of throwing, unlike UpdateCommandUI.
            if (command == null)
            {
                return new CommandResult(CommandReturnCodes.ExecutionControlledSkip);
            }

            // Look if ViewFrame exist, otherwise control was free already - nothing to do
            if (((IView)BlockEditorLogicBase.BlockEditorControlBase).ViewFrame == null)
            {
                return new CommandResult(CommandReturnCodes.ExecutionControlledSkip);
            }

            // The task card service may be missing from the frame; then the command is skipped.
            ITaskCardService tcService = ((IView)BlockEditorLogicBase.BlockEditorControlBase).ViewFrame.GetService(typeof(ITaskCardService)) as ITaskCardService;

            if (tcService != null)
            {
                // Only the two known ids open a palette; any other id is a controlled skip.
                switch (command.CommandID)
                {
                    case CommandIDBasicInstructionsBrowser:
                        this.ActivatePalette(tcService, c_PaletteIdBasicInstructionsBrowser);
                        return new CommandResult(CommandReturnCodes.ExecutionSuccessful);
                    case CommandIDDebugging:
                        this.ActivatePalette(tcService, c_PaletteIdDebugging);
                        return new CommandResult(CommandReturnCodes.ExecutionSuccessful);
                }
            }

            return new CommandResult(CommandReturnCodes.ExecutionControlledSkip);
        }

        /// <summary>
        /// Updates the state of the command UI
        /// </summary>
        /// <param name="command">Command with command arguments for updating command UI</param>
        /// <param name="updateUI">NameObjectCollection containing the update data</param>
        /// <returns>
        /// True if the status of the corresponding controls (e.g. ToolbarButton) was changed,
        /// false otherwise.
        /// </returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            updateUI.Enabled = true;

            return true;
        }

        /// <summary>
        /// Returns the undo behavior of the specified command.
        /// </summary>
        /// <param name="command">Command to get the undo behavior for.</param>
        /// <returns>The undo behavior of the command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoUndoUnit;
        }

        /// <summary>
        /// Checks the presence of the specified command.
        /// </summary>
        /// <param name="command">Name of the command.</param>
        /// <returns>True by default.</returns>
        public override bool IsResponsible(ICommand command)
        {
            return true;
        }

        /// <summary>
        /// Activates the palette with the given id
        /// </summary>
        /// <param name="tcService">TaskCard Service</param>
        /// <param name="registersPaletteId">Name of the Palette</param>
        private void ActivatePalette(ITaskCardService tcService, string registersPaletteId)
        {
            if (tcService == null)
            {
                return;
            }

            // Several palettes may be registered under one id; only the first non-null one is
            // activated.
            IViewFrame[] paletteArray = tcService.FindPalettes(registersPaletteId);
            foreach (IViewFrame palette in paletteArray)
            {
                if (palette != null)
                {
                    // A palette inside a parent frame is shown by activating that parent,
                    // otherwise the palette itself.
                    if (palette.ParentFrame != null)
                    {
                        palette.ParentFrame.Activate(true);
                    }
                    else
                    {
                        palette.Activate(true);
                    }

                    break;
                }
            }
        }
    }
}
