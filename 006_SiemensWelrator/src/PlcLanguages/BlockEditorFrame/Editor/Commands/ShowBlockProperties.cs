using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command which shows the properties of the block.
    /// </summary>
    internal class ShowBlockProperties : CommandBase
    {
        /// <summary>
        /// Command for showing the properies of the block.
        /// </summary>
        public const string CommandID = "IECPL.NetworkEditorFrame.ShowBlockProperties";

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowBlockProperties"/> class.
        /// </summary>
        /// <param name="logic">The logic.</param>
        public ShowBlockProperties(IBlockEditorLogic logic) : base(logic)
        {

        }

        /// <summary>
        /// Checks the presence of the specified command.
        /// If the command is available in the command tree the command is responsible.
        /// This means that this manager is responsible for executing the command.
        /// </summary>
        /// <param name="command">Name of the command.</param>
        /// <returns>
        ///   <c>true</c> if the command is responsible; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            // Responsible for every command routed to it; the mapping of the command id is left to
            // the caller.
            return true;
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
        /// Execute command to show the properies.
        /// </summary>
        /// <param name="command">Command with command arguments for execution.</param>
        /// <returns>Returns the command result.</returns>
        public override CommandResult Execute(ICommand command)
        {
            ICommandProcessor commandProcessor = (ICommandProcessor)BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(ICommandProcessor));
            // The block is shown together with its parent as the browsing context; both are cast
            // to IBrowsable and become null if they do not implement it.
            BrowsableSelection browsableSelection = new BrowsableSelection(BlockEditorLogicBase.CodeBlock.CoreObject as IBrowsable, BlockEditorLogicBase.CodeBlock.CoreObject.GetParent() as IBrowsable);
            ICommand commandPropertiesDialog = commandProcessor.CreateCommand("Application.ShowProperties", new object[] { browsableSelection });
            // The editor's working context is passed on so the dialog opens in the context of this
            // editor.
            commandPropertiesDialog.WorkingContext = BlockEditorLogicBase.WorkingContext;
            commandProcessor.Execute(commandPropertiesDialog);
            // The result of the forwarded properties command is returned as this command's result.
            return commandPropertiesDialog.CommandResult;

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
    }
}
