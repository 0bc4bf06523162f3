using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Class FavouritesInEditor implements the command relevant for the favorite button on progress bar in block code editor.
    /// Command performed on clicking favorite button next to languageLabel on progress bar, will enable/disable favourites on statement editor.
    /// </summary>
    internal class FavouritesInEditor : CommandBase
    {
        /// <summary>
        /// ID for the favouriteInEditor command.
        /// </summary>
        public const string CommandID = "IECPL.BlockEditorFrame.FavouritesInEditor";

        /// <summary>
        /// Initializes a new instance of the <see cref="FavouritesInEditor"/> class.
        /// </summary>
        /// <param name="logic">BlockEditorLogic object.</param>
        public FavouritesInEditor(IBlockEditorLogic logic) : base(logic) { }

        /// <summary>
        /// Executes the specified command.
        /// If command favourite in editor is clicked on progress bar, it will enable/disable icon on progress bar.
        /// </summary>
        /// <param name="command">Command relayed to execute.</param>
        /// <returns>Command execution result.</returns>
        public override CommandResult Execute(ICommand command)
        {
            FavouritesManager favouritesManager = BlockEditorLogicBase.BlockEditorControlBase.FavoritesManager;

            // Each execution flips the flag, so two executions in a row restore the earlier state.
            favouritesManager.ShowFavouritesInEditor = !favouritesManager.ShowFavouritesInEditor;
            return new CommandResult(CommandReturnCodes.Handled);
        }

        /// <summary>
        /// Updates the UI. Favourites in editor is enabled only when editorMode is Normal.
        /// </summary>
        /// <param name="command">Command which has to be updated.</param>
        /// <param name="updateUI">Command which performed update.</param>
        /// <returns>Indicates whether command has been processed.</returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            FavouritesManager favouritesManager = BlockEditorLogicBase.BlockEditorControlBase.FavoritesManager;

            // Enabled is recalculated on every UI update from the editor mode alone, while Checked
            // mirrors the current flag.
            updateUI.Enabled = BlockEditorLogicBase.EditorMode == EditorMode.Normal;
            updateUI.Checked = favouritesManager.ShowFavouritesInEditor;
            return true;
        }
        /// <summary>
        /// Gets the type of undo behavior for the current command.
        /// </summary>
        /// <param name="command">Command for which it need to know it's undo behavior</param>
        /// <returns>The type of undo behavior for the command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Toggling favourites changes only the view and does not enter the undo history.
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
            return (command.CommandID == CommandID);

        }
    }
}
