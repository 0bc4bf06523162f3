using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command which shows the dialog for editing the properties of the selected object.
    /// </summary>
    internal sealed class ShowPropertiesDialog : CommandBase
    {
        /// <summary>
        /// Command for showing the properies of the selected object.
        /// </summary>
        public const string CommandID = "Application.ShowPropertiesDialog";

        /// <summary>
        /// Flag to ignore the command
        /// </summary>
        private const string c_IgnoreCommandArgumentKey = "IECPL.BlockEditorFrame.IgnoreCommand";

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowPropertiesDialog"/> class.
        /// </summary>
        /// <param name="logic">The logic.</param>
        public ShowPropertiesDialog(IBlockEditorLogic logic)
            : base(logic)
        {
        }

        /// <summary>
        /// Execute command to show the dialog for editing the properies of the selected object.
        /// </summary>
        /// <param name="command">Command with command arguments for execution.</param>
        /// <returns>Returns the command result.</returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            var commandObject = GetPropertyPageSelection(command.CommandObjects);

            NameObjectCollection argumentCollection = command.Arguments;
            // Marking the arguments makes IsResponsible reject the re-created command, so the
            // command processor passes it on to another handler instead of looping back here.
            argumentCollection.Add(c_IgnoreCommandArgumentKey, true);
            ICommandProcessor commandProcessor = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor;
            // The same command id is re-issued with the resolved selection and the marked
            // arguments.
            ICommand commandPropertiesDialog = commandProcessor.CreateCommand(CommandID, new object[] { commandObject }, argumentCollection);
            commandProcessor.Execute(commandPropertiesDialog);

            return commandPropertiesDialog.CommandResult;
        }

        /// <summary>
        /// Checks the presence of the specified command.
        /// </summary>
        /// <param name="command">Name of the command.</param>
        /// <returns>True if command exists in the command tree.</returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Any value under the key counts as the marker, not only true.
            if (command.Arguments[c_IgnoreCommandArgumentKey] != null)
            {
                return false;
            }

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

            // The dialog can show one object only, so it is disabled for a multiple selection; an
            // empty selection falls back to the primary selection.
            updateUI.Enabled = command.CommandObjects.Count <= 1;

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
        /// Helper method which determines which command object should be used for opening the properties tab.
        /// </summary>
        /// <param name="commandObjects">All command objects.</param>
        /// <returns>Command object for opening the properties tab.</returns>
        private object GetPropertyPageSelection(IList commandObjects)
        {
            // With no command objects the editor's current primary properties selection is used.
            if (commandObjects.Count == 0)
            {
                return BlockEditorLogicBase.BlockEditorControlBase.PropertiesSelectionDistributor.PrimarySelection;
            }

            // Only the first object is considered; a property page selection service on it is
            // preferred over the raw object.
            var propertiesPageSelection = GetPropertyPageSelection(commandObjects[0]);
            if (propertiesPageSelection != null)
            {
                return propertiesPageSelection;
            }

            // Without such a service the object itself is shown.
            return commandObjects[0];
        }

        /// <summary>
        /// Helper method to determine if the specific command object has a PropertyPageSelection service.
        /// </summary>
        /// <param name="commandObject">Command object on which the PropertyPageSelection is searched.</param>
        /// <returns>PropertyPageSelection with the PropertiesSelections for the dialog frame if It is implemented, otherwise null.</returns>
        private IPropertyPageSelection GetPropertyPageSelection(object commandObject)
        {
            IServiceProvider serviceProvider = commandObject as IServiceProvider;
            if (serviceProvider != null)
            {
                IPropertyPageSelection propertyPageSelection = serviceProvider.GetService<IPropertyPageSelection>();
                if (propertyPageSelection != null)
                {
                    return propertyPageSelection;
                }
            }

            return null;
        }
    }
}
