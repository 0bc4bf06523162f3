using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command for enabling or disabling the shockfree download functionality for code and data blocks
    /// </summary>
    public sealed class ShockFreeDownload : CommandBase
    {
        /// <summary>
        /// The name of the command whti wich is executed
        /// </summary>
        public const string CommandID = "BIS.ShockFree";

        /// <summary>
        /// Initializes a new instance of the <see cref="ShockFreeDownload" /> class.
        /// </summary>
        /// <param name="logic">The editor logic.</param>
        public ShockFreeDownload(IBlockEditorLogic logic) : base(logic)
        {
        }

        /// <summary>
        /// Execute this command.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>The <see cref="CommandResult"/> from the execution process.</returns>
        public override CommandResult Execute(ICommand command)
        {
            // The current checked state is queried first so the dialog matches the direction of
            // the toggle: unchecked means this run activates.
            bool forActivation = IsForActivation();

            // Cancelling the confirmation skips the command without forwarding it, so the state
            // does not change.
            if (!ConfirmShockFreeDownloadMessage(forActivation))
            {
                return new CommandResult(CommandReturnCodes.ExecutionControlledSkip);
            }

            return ForwardCommandExecution();
        }

        /// <summary>
        /// Updates the state of the command UI.
        /// </summary>
        /// <param name="command">Command with command UI update data.</param>
        /// <param name="updateUI">NameObjectCollection containing the update data.</param>
        /// <returns>True if the status of the corresponding control (e.g. ToolbarButton) was changed, false otherwise.</returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // The enabled and checked state comes entirely from the forwarded block logic command;
            // only a successful result counts as a change.
            return CommandReturnCodes.ExecutionSuccessful == ForwardCommandExecution(updateUI).ReturnCode;
        }

        /// <summary>Returns the undo behavior of the specified command.</summary>
        /// <param name="command">Command to get the undo behavior for.</param>
        /// <returns>The undo behavior of the command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoUndoUnit;
        }

        /// <summary>
        /// Checks the presence of the specified command.
        /// If the command is available in the command tree the command is responsible.
        /// This means that this manager is responsible for executing the command.
        /// </summary>
        /// <param name="command">Name of the command.</param>
        /// <returns>
        /// <c>true</c> if the command is responsible; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            return command.CommandID == CommandID;
        }

        /// <summary>
        /// Is invoked when the command is selected but will not be executed to determine
        /// the state of the shockfree increment if no command update ui is set (execute).
        /// Otherwise it is invoked when the update ui is executed to evaluate the state
        /// of the menu entry or button associated with the command
        /// </summary>
        /// <returns>True if the command shockfree increment is activated, otherwise false</returns>
        private bool IsForActivation()
        {
            var updateUi = new CommandUIUpdate();
            this.ForwardCommandExecution(updateUi);

            // Checked false means the feature is off now, so executing will turn it on.
            return updateUi.Checked == false;
        }

        /// <summary>
        /// show confirm message to confirm the ShockFreeDownloading
        /// </summary>
        /// <param name="forActivation">True if shockfree increment is activated, otherwise false</param>
        /// <returns>
        /// True if the shockfree increment is activated and confirmed
        /// False if shockfree increment is deactivated or the confirmation was cancelled.
        /// </returns>
        private bool ConfirmShockFreeDownloadMessage(bool forActivation)
        {
            string title = forActivation ? "Msg_ShockFreeActivationTitle" : "Msg_ShockFreeDeactivationTitle";

            string messageId = forActivation
                ? BlockEditorFrameFeedback.MessageIdActivateShockFreeDownload
                : BlockEditorFrameFeedback.MessageIdDeactivateShockFreeDownload;

            IFeedback feedBack = new FeedbackBuilder()
                .SetServiceId(BlockEditorFrameFeedback.ServiceId)
                .SetMessageId(messageId)
                .SetDisplayStrategy(DisplayStrategy.ShowMessage)
                .SetTitle(new MultiLanguageString(title, typeof(FeedbackResources)))
                .Build();

            var messageCell = feedBack.Log(BlockEditorLogicBase.FeedbackContext);

            // A null message cell is treated like a cancel; only Ok confirms.
            return messageCell != null && messageCell.ConfirmationResult == FeedbackService.ConfirmationResult.Ok;
        }

        /// <summary>
        /// Forward the execution of this command to the specified command.
        /// </summary>
        /// <param name="updateUI">Null for execution ICommand, or the updateui information from the command ui update command</param>
        /// <returns>The freshly executed command result</returns>
        private CommandResult ForwardCommandExecution(ICommandUIUpdate updateUI = null)
        {
            var commandProcessor = BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService<ICommandProcessor>();
            // The work is delegated to the block logic command for this editor's code block;
            // CodeBlock must not be null here.
            ICommand execCommand = commandProcessor.CreateCommand("IECPL.BlockLogic.BumplessDownload", new List<Siemens.Automation.ObjectFrame.ICoreObject>() { BlockEditorLogicBase.CodeBlock.CoreObject });
            // With updateUI only the UI state is queried; without it the command is really
            // executed.
            ICommand changedCommand = updateUI != null ? commandProcessor.UpdateUI(updateUI, execCommand) : commandProcessor.Execute(execCommand);

            // A null command from the processor is reported as a controlled skip instead of a
            // failure.
            return changedCommand != null ? changedCommand.CommandResult : new CommandResult(CommandReturnCodes.ExecutionControlledSkip);
        }
    }
}
