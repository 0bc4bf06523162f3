/*
 * Handles the create-new-object request by opening the add-new-block dialog, with the folder
 * derived from the command's context object preselected. Execute and UpdateCommandUI both resolve
 * that target through TryGetFolderDataCoreObject. Execute passes the result as the dialog
 * command's only command object and returns the dialog command's result. The target claims every
 * command and never uses an undo context.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command to create a new program object.
    /// </summary>
    internal class CreateNewObject : CommandBase
    {
        /// <summary>
        /// identifier of the command. See this for all commands which are offered by the editor
        /// </summary>
        public const string CommandID = Commands.CreateNewObject;

        /// <summary>
        /// Identifier of the command that opens the add new block dialog
        /// </summary>
        private const string AddNewBlockDialogCommandID = @"IECPL.BlockLogic.AddNewBlockDialog";

        /// <summary>
        /// Ctor
        /// </summary>
        public CreateNewObject(IBlockEditorLogic editorLogic)
            : base(editorLogic)
        {
        }

        /// <summary>
        /// <see cref="ICommandTarget"/>
        /// </summary>
        public override CommandResult Execute(ICommand command)
        {
            ICommand addNewBlockDlgCommand = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.CreateCommand(AddNewBlockDialogCommandID);
            var result = new CommandResult(CommandReturnCodes.OK);

            // A null command yields OK without the dialog being opened.
            if (command == null)
            {
                return result;
            }

            ICoreObject selectedFolder = null;

            // Only a core object context is resolved; any other context leaves the dialog without
            // a preselected object.
            if (command.ContextObject is ICoreObject)
            {
                var selectedCoreObject = command.ContextObject as ICoreObject;
                selectedFolder = TryGetFolderDataCoreObject(selectedCoreObject);
            }

            if (selectedFolder != null)
            {
                // Handing the resolved object to the dialog command makes it the place where the
                // new block is offered.
                addNewBlockDlgCommand.CommandObjects = new object[] { selectedFolder };
            }

            // Runs the dialog through the editor control's command processor and returns the
            // result stored on the dialog command.
            return BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.Execute(addNewBlockDlgCommand).CommandResult;
        }

        /// <summary>
        /// <see cref="ICommandTarget"/>
        /// </summary>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException(nameof(updateUI));
            }

            // Resolution is repeated here so the menu entry reflects the same target Execute would
            // use.
            ICoreObject selectedFolder = null;

            if (command.ContextObject is ICoreObject)
            {
                var selectedCoreObject = command.ContextObject as ICoreObject;
                selectedFolder = TryGetFolderDataCoreObject(selectedCoreObject);
            }

            // The entry is only ever switched on here: when nothing resolves, Enabled keeps the
            // value it came in with, and true is returned either way.
            if (selectedFolder != null)
            {
                updateUI.Enabled = true;
            }

            return true;
        }

        /// <summary>
        /// <see cref="CommandBase"/>
        /// </summary>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.DontUseBeginEndUndoContext;
        }

        /// <summary>
        /// <see cref="CommandBase"/>
        /// </summary>
        public override bool IsResponsible(ICommand command)
        {
            // Every command is accepted; Execute itself handles a null command and a context
            // object that is not a core object.
            return true;
        }

        /// <summary>
        /// Rules: a folder is returned as is; a compile unit is replaced by its parent whatever
        /// that parent's type, so a compile unit without a parent gives null; any other object is
        /// replaced by its parent only when that parent is a folder. Otherwise the object itself is
        /// returned. For example, a non-compile-unit object directly under a folder yields that
        /// folder.
        /// </summary>
        private ICoreObject TryGetFolderDataCoreObject(ICoreObject selectedCoreObject)
        {
            if (selectedCoreObject.IsTypeOf(FolderData.FullName))
            {
                return selectedCoreObject;
            }

            if (selectedCoreObject.IsTypeOf(CompileUnitData.FullName))
            {
                selectedCoreObject = selectedCoreObject.GetParent();
            }
            else if (selectedCoreObject.GetParent() != null && selectedCoreObject.GetParent().IsTypeOf(FolderData.FullName))
            {
                selectedCoreObject = selectedCoreObject.GetParent();
            }

            return selectedCoreObject;
        }
    }
}
