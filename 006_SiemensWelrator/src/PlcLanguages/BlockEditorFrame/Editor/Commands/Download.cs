using System;
using System.Collections;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Manages the 'DOWNLOAD' command.
    /// </summary>
    public class Download : CommandBase
    {
        /// <summary>
        /// Gets the Id of the download ccmmand (same value as Application.Download).
        /// </summary>
        public const string CommandID = "Application.Download";

        /// <summary>
        /// Initializes a new instance of the <see cref="Download"/> class.
        /// </summary>
        /// <param name="logic">BlockEditorLogic object.</param>
        public Download(IBlockEditorLogic logic) : base(logic) { }

        /// <summary>
        /// Executes the specified command in order to step forward from the command.
        /// </summary>
        /// <param name="command">Relayed command.</param>
        /// <returns>Command execution result.</returns>
        /// <exception cref="ArgumentNullException">
        ///   Command is null.
        /// </exception>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (IsResponsible(command))
            {
                // Pending edits are flushed first so the sub command downloads the block's current
                // content rather than a stale state.
                BlockEditorLogicBase.FlushContents();

                // The real download is delegated to the shared command processor under a different
                // command id, so this target only adapts the editor's command.
                ICommandProcessor commandProcessor = (ICommandProcessor)BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(ICommandProcessor));
                ICommand cmd = CreateSubCommand(commandProcessor, command);

                commandProcessor.Execute(cmd);

                // The result of the inner command is passed back unchanged, so callers see whether
                // the download itself was handled.
                return cmd.CommandResult;
            }

            // Continue lets the command travel on to other targets when this editor does not own
            // it.
            return new CommandResult(CommandReturnCodes.Continue);
        }

        /// <summary>
        /// Gets the type of undo behavior for the specified command.
        /// </summary>
        /// <param name="command">The specified command.</param>
        /// <returns>the type of undo behavior for the specified command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Ignored;
        }

        /// <summary>
        /// Determines whether this command is responsible for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        ///   <c>true</c> if this instance is responsible for the specified command; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Command is null.</exception>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Responsibility also needs keyboard focus inside the editor's outer container, so a
            // download issued while focus is elsewhere goes to other targets. This walks three
            // parents up and throws if any of them is null.
            return command.CommandID == CommandID && BlockEditorLogicBase.BlockEditorControlBase.ParentControl.Parent.Parent.ContainsFocus;
        }

        /// <summary>
        /// Updates the command UI.
        /// </summary>
        /// <param name="command">Command which has to be updated.</param>
        /// <param name="updateUI">Updated command.</param>
        /// <returns>Indicates whether this command is responsible for the updating of the UI.</returns>
        /// <exception cref="ArgumentNullException">
        ///   Command is null.
        ///   or 
        ///   UpdateUI is null.
        /// </exception>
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

            if (IsResponsible(command))
            {
                ICommandProcessor commandProcessor = (ICommandProcessor)BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(ICommandProcessor));
                ICommand cmd = CreateSubCommand(commandProcessor, command);
                commandProcessor.UpdateUI(updateUI, cmd);

                // The processor decides first; this method can only narrow an enabled state to
                // disabled and never enables a command the processor turned off.
                if (updateUI.Enabled)
                {
                    updateUI.Enabled = IsDownloadEnabled();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a sub command.
        /// </summary>
        /// <param name="commandProcessor">Command processor.</param>
        /// <param name="originalCommand">Original command.</param>
        /// <returns>Sub command which should be created.</returns>
        private ICommand CreateSubCommand(ICommandProcessor commandProcessor, ICommand originalCommand)
        {
            // The single command object is the core object of the open code block, so only that
            // block is downloaded.
            IList commandObjects = new object[] { BlockEditorLogicBase.CodeBlock.CoreObject };
            ICommand cmd = commandProcessor.CreateCommand("Application.DownloadEx", commandObjects, originalCommand.Arguments);
            cmd.ContextObject = originalCommand.ContextObject;
            cmd.WorkingContext = originalCommand.WorkingContext;
            // These arguments are added to the collection passed from the original command, so a
            // key that is already present there may make Add throw.
            cmd.Arguments.Add("EnableMenu", "always");
            cmd.Arguments.Add("EditorInvolved", true);
            cmd.Arguments.Add("DownloadDialog", "TryToHide"); // As this command is executed from the blockeditor, the dialog should not be disabled completely.
            
            return cmd;
        }

        /// <summary>
        /// Indicates if the download on this system is enabled.
        /// </summary>
        /// <returns>Indicates the DOWNLOAD command has to be enabled</returns>
        private bool IsDownloadEnabled()
        {
            if (BlockEditorLogicBase.CodeBlock.IsReadOnly)
            {
                return false;
            }

            if (BlockEditorLogicBase.EditorMode == EditorMode.CompareTarget)
            {
                return false;
            }

            if (BlockEditorLogicBase.KindOfBlock != BlockKind.OfflineProject)
            {
                return false;
            }

            return true;
        }
    }
}
