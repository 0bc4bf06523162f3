using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands._RoutingCommands
{
    /// <summary>
    /// Routes the bookmark navigation and remove-all commands to the block's networks.
    /// </summary>
    internal class BookmarkRouteCommand : RouteToNetworkCommand
    {
        public const string CmdIDPrevBookmark = "Application.PreviousBookmark";
        public const string CmdIDNextBookmark = "Application.NextBookmark";
        public const string CmdIDRemoveAll = "Application.RemoveAllBookmarks"; 

        public BookmarkRouteCommand(IBlockEditorLogic logic, RoutingDirection direction, ExecutionType type)
            : base(logic, direction, type)
        { }

        /// <summary>
        /// Determines whether the command is responsible
        /// <b>Note:</b> Override this Method to route commands to the NETWORK! <b>Do not</b> use <see cref="RouteToNetworkCommand.Accept"/> [Issue 118735]!
        /// </summary>
        public override bool IsResponsible(ICommand command)
        {
            // A null command is rejected rather than treated as not responsible.
            if (command == null) 
            {
                throw new System.ArgumentNullException("command");
            }

            bool isCommandResponsible = false;

            // Only the three bookmark IDs are claimed; every other command is left to other
            // handlers.
            switch (command.CommandID)
            {
                case CmdIDNextBookmark:
                case CmdIDPrevBookmark:
                case CmdIDRemoveAll:
                    isCommandResponsible = true;
                    break;
                default:
                    break;
            }

            return isCommandResponsible;
        }

        /// <summary>
        /// Updates the command's UI
        /// </summary>
        /// <param name="command">Command for UI update</param>
        /// <param name="updateUI">Update info</param>
        /// <returns>Indication whether command is enabled and can be executed</returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new System.ArgumentNullException("updateUI");
            }

            // Enabled depends on the block, while true is returned for every bookmark command.
            updateUI.Enabled = BlockSupportsBookmarks(command.CommandID);

            return true;
        }
        
        private bool BlockSupportsBookmarks(string commandId)
        {
            // CodeBlock is expected to be set whenever this command is updated.
            var block = this.BlockEditorLogicBase.CodeBlock;

            // Block must not be read only
            if (block.IsReadOnly && commandId.Equals(CmdIDRemoveAll))
            {
                return false;
            }

            // LAD/FBD blocks  have no local variables we must have a plus PLC
            bool blockSupportsBookmarks = false;
            // Only LAD and FBD blocks on a plus PLC support bookmarks; every other language
            // disables them.
            switch (block.Language)
            {
                case ProgrammingLanguage.LAD:
                case ProgrammingLanguage.FBD:
                    blockSupportsBookmarks = block.PLC.IsPlusPLC;
                    break;
                default:
                    break;
            }
            return blockSupportsBookmarks;
        }

        /// <summary>
        /// Routes all other commands to the NETWORKS
        /// </summary>
        /// <param name="command">Command to route</param>
        public override CommandResult Execute(ICommand command)
        {
            // Only remove-all changes content, so only it gets the undo argument; navigation is
            // not undoable.
            if (command.CommandID == CmdIDRemoveAll)
            {
                SetUndoArgument(command);
            }
            // Every routed command gets an UndoDesc entry, which is null for navigation.
            SetUndoDescriptionArgument(command);
            return base.Execute(command);
        }
        private void SetUndoDescriptionArgument(ICommand command)
        {
            MultiLanguageString undoDescription = null;
            switch (command.CommandID)
            {
                case CmdIDRemoveAll:
                    undoDescription = new MultiLanguageString("UndoRedo_BookmarksRemoved", "Siemens.Automation.CommonServices.TextEditor.dll", "Siemens.Automation.CommonServices.TextEditor.Resources.TextEditorResources");
                    break;
            }
            // Add on the argument collection may fail if UndoDesc is already present.
            command.Arguments.Add("UndoDesc", undoDescription);
        }
    }
}
