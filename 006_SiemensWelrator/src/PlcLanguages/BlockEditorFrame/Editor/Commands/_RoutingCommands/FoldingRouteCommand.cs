/*
 * Routes four commands to the networks through the RouteToNetworkCommand base: expand all and
 * collapse all for foldings, and expand all and collapse all for carets. IsResponsible claims
 * exactly those IDs, and UpdateCommandUI enables them only for LAD or FBD blocks on a PLC whose
 * IsPlusPLC flag is set. Execute adds undo arguments before delegating to the base. Only the two
 * folding commands get an undo argument and a localized undo description; the caret commands pass
 * through with a null description.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands._RoutingCommands
{
    internal class FoldingRouteCommand : RouteToNetworkCommand
    {
        public const string CmdIDExpandAllFoldings = "Texteditor.ExpandAll";
        public const string CmdIDCollapseAllFoldings = "Texteditor.CollapseAll";
        public const string CmdIDExpandAllCarets = "BlockEditorFrame.IECPLTextEditor.Commands.CmdOverlayExpandAllCarets";
        public const string CmdIDCollapseAllCarets = "BlockEditorFrame.IECPLTextEditor.Commands.CmdOverlayCollapseAllCarets";

        public FoldingRouteCommand(IBlockEditorLogic logic, RoutingDirection direction, ExecutionType type)
            : base(logic, direction, type)
        { }

        /// <summary>
        /// Determines whether the command is responsible
        /// <b>Note:</b> Override this Method to route commands to the NETWORK! <b>Do not</b> use <see cref="RouteToNetworkCommand.Accept"/> [Issue 118735]!
        /// </summary>
        public override bool IsResponsible(ICommand command)
        {
            // A null command is rejected here rather than treated as not responsible.
            if (command == null) 
            {
                throw new System.ArgumentNullException("command");
            }

            bool isCommandResponsible = false;
            // Matching is by exact command ID string, and any other ID, including the bookmark
            // IDs, returns false.
            switch (command.CommandID)
            {
                case CmdIDExpandAllFoldings:
                case CmdIDCollapseAllFoldings:
                case CmdIDExpandAllCarets:
                case CmdIDCollapseAllCarets:
                    isCommandResponsible = true;
                    break;
                default:
                    break;
            }

            return isCommandResponsible;
        }

        /// <summary>
        /// Routes all other commands to the NETWORKS
        /// </summary>
        /// <param name="command">Command to route</param>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException("command");
            }

            // Only the two folding commands get the undo argument; the caret overlay commands are
            // executed without it.
            switch (command.CommandID)
            {
                case CmdIDExpandAllFoldings:
                case CmdIDCollapseAllFoldings:
                    SetUndoArgument(command);
                    break;
                default:
                    break;
            }

            // This runs for every command, so an UndoDesc argument is always added, with a null
            // value for the caret commands.
            SetUndoDescriptionArgument(command);

            return base.Execute(command);
        }

        private void SetUndoDescriptionArgument(ICommand command)
        {
            MultiLanguageString undoDescription = null;
            // The resource key, assembly and resource table name identify the localized undo text,
            // and only the folding IDs map to a text.
            switch (command.CommandID)
            {
                case CmdIDExpandAllFoldings:
                    undoDescription = new MultiLanguageString("UndoRedo_AllFoldsExpanded", "Siemens.Automation.CommonServices.TextEditor.dll", "Siemens.Automation.CommonServices.TextEditor.Resources.TextEditorResources");
                    break;
                case CmdIDCollapseAllFoldings:
                    undoDescription = new MultiLanguageString("UndoRedo_AllFoldsCollapsed", "Siemens.Automation.CommonServices.TextEditor.dll", "Siemens.Automation.CommonServices.TextEditor.Resources.TextEditorResources");
                    break;
            }
            command.Arguments.Add("UndoDesc", undoDescription);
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

            // Enabled depends only on the code block, not on which of the four IDs is being
            // updated, and the method returns true in every case.
            updateUI.Enabled = BlockSupportsFoldings();

            return true;
        }

        /// <summary>
        /// Indicates whether the CodeBlock supports folding
        /// </summary>
        /// <returns>true or false depending if the block supports folding</returns>
        private bool BlockSupportsFoldings()
        {
            // Unlike the bookmark check, read-only blocks are not excluded here.
            var block = this.BlockEditorLogicBase.CodeBlock;

            bool blockSupportsFolding = false;
            // Any language other than LAD or FBD yields false, and for those two the result
            // follows the PLC's IsPlusPLC flag. For example, an FBD block on a PLC without the
            // flag leaves the commands disabled.
            switch (block.Language)
            {
                case ProgrammingLanguage.LAD:
                case ProgrammingLanguage.FBD:
                    blockSupportsFolding = block.PLC.IsPlusPLC;
                    break;
                default:
                    break;
            }
            return blockSupportsFolding;
        }
    }
}
