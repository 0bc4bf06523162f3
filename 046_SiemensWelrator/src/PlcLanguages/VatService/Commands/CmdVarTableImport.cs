using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Imports table files into a watch-table folder, which is found from the first suitable
    /// command object.
    /// </summary>
    internal class CmdVarTableImport : CommandBase
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards.
        /// </summary>
        private IVatDataExchangeService DataExchangeService { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdVarTableImport" /> class.
        /// Constructor for creating an instance of the <c>CmdVarTableImport</c> class.
        /// </summary>
        /// <param name="service">Vat service.</param>
        /// <param name="dataExchangeService">The data exchange service.</param>
        internal CmdVarTableImport(IVatService service, IVatDataExchangeService dataExchangeService)
            : base(service)
        {
            // Fails fast at construction instead of at the first import.
            if (dataExchangeService == null)
            {
                throw new ArgumentNullException(nameof(dataExchangeService));
            }

            DataExchangeService = dataExchangeService;
        }

        /// <summary>
        /// Executes the operation and returns the result of command execution.
        /// </summary>
        /// <param name="command">An <see cref="Siemens.Automation.CommonServices.ICommand"/> instance that is identified for execution.</param>
        /// <returns>The result of the command execution.</returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Validates the ID, the command objects and the 'FileNames' argument before anything
            // is read from the command.
            CheckCommand(command);

            IList commandObjects = command.CommandObjects;
            // This count is never zero here because CheckCommand already throws for an empty list.
            if (commandObjects.Count == 0)
            {
                return new CommandResult(CommandReturnCodes.OK);
            }

            bool forceAddingWithoutDialog = false;
            // An absent flag counts as false. A present value must be a bool, or the cast throws
            // InvalidCastException.
            if (command.Arguments["ForceAddingWithoutDialog"] != null)
            {
                forceAddingWithoutDialog = (bool)command.Arguments["ForceAddingWithoutDialog"];
            }

            ICoreObject parentFolder = null;
            // Objects are checked in order, and the first one that yields a folder wins. For
            // example, a table selected before a folder makes the table's parent the target.
            foreach (object commandObject in commandObjects)
            {
                // Any object that is not a core object ends the whole command with OK. Objects
                // after it are never examined.
                if (!(commandObject is ICoreObject))
                {
                    return new CommandResult(CommandReturnCodes.OK);
                }

                ICoreObject coreCommandObject = (ICoreObject)commandObject;
                // A selected watch or force table imports into the folder that contains it.
                if (coreCommandObject.IsTypeOf(VarTableData.FullName)
                    || coreCommandObject.IsTypeOf(VarTableForceData.FullName))
                {
                    parentFolder = coreCommandObject.GetParent();
                    break;
                }

                if (coreCommandObject.IsTypeOf(FolderData.FullName))
                {
                    // A folder whose browsable type cannot be read ends the command with OK rather
                    // than an error.
                    Siemens.Automation.Basics.Browsing.IBrowsable browsableCommandObject = coreCommandObject as Siemens.Automation.Basics.Browsing.IBrowsable;

                    if (browsableCommandObject == null)
                    {
                        return new CommandResult(CommandReturnCodes.OK);
                    }

                    string browsableTypeName = browsableCommandObject.GetBrowsableType().TypeName;
                    // Only the watch-table root folder and its subfolders are import targets.
                    // Other folders are passed over and the loop continues.
                    if (browsableTypeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder"
                        || browsableTypeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder.Subfolder")
                    {
                        parentFolder = coreCommandObject;
                        break;
                    }
                }
            }

            // No object produced a folder, which includes every folder being of some other type.
            if (parentFolder == null)
            {
                throw new VatServiceInvalidOperationException("Folder for table import was not found.");
            }

            // CheckCommand guarantees the argument is non-null. A value that is not a string array
            // makes the cast throw.
            string[] fileNamesToImport = (string[])command.Arguments["FileNames"];
            // Feedback is reported through the service's default feedback context.
            VatDataExchangeFeedback feedback = new VatDataExchangeFeedback(Service.FeedbackService.DefaultContext, false, true);

            // On success, the imported table objects become the command's return value.
            if (DataExchangeService.TryImport(parentFolder, fileNamesToImport, forceAddingWithoutDialog, feedback, out IEnumerable<ICoreObject> importedTableObjects))
            {
                return new CommandResult(CommandReturnCodes.Success, importedTableObjects);
            }

            return new CommandResult(CommandReturnCodes.Error);
        }

        /// <summary>
        /// Queries the descriptions of a command implemented in the <c>ICommandTarget</c> interface.
        /// </summary>
        /// <param name="command">The command to query for
        /// descriptions as an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <param name="simpleDescription">Simple description string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        /// <param name="detailedDescription">Detailed description string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        /// <param name="tooltipText">Tooltip text string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        public override void GetDescription(ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText)
        {
            // Validation runs for its exceptions only. This command supplies no description texts.
            CheckCommand(command);

            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// Gets the undo behavior of the command target regarding a specific command as <see cref="T:Siemens.Automation.CommonServices.TargetUndoBehavior"/>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns><c>TargetUndoBehavior.IsSeparateCommand</c>.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Each import is undone as its own step.
            CheckCommand(command);

            return TargetUndoBehavior.IsSeparateCommand;
        }

        /// <summary>
        /// Determines whether the object implementing the <c>ICommandTarget</c> interface is responsible for
        /// an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> command.
        /// </summary>
        /// <param name="command">The command to query for
        /// descriptions as an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <returns>
        /// <c>true</c>, if the command target is responsible for the command; otherwise,<c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Only the exact import ID matches. The comparison is ordinal and case-sensitive.
            return command.CommandID == "IECPL.VatService.VarTableImport";
        }

        /// <summary>
        /// Updates the UI of the menu item using the interface <c>ICommandUIUpdate</c> to communicate.
        /// </summary>
        /// <param name="command">The command to query its description, as an
        /// <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <param name="updateUi">The UI of the command as the <see cref="T:Siemens.Automation.CommonServices.ICommandUIUpdate"/> interface.</param>
        /// <returns>
        /// <c>true</c> if UI is updated; otherwise,<c>false</c>.
        /// </returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            // Returns true without changing Enabled, so the menu state stays as the caller set it.
            CheckCommand(command);

            return true;
        }

        /// <summary>
        /// Shared precondition check. Each violation throws, so callers continue only with a
        /// well-formed import command.
        /// </summary>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (command.CommandID != "IECPL.VatService.VarTableImport")
            {
                throw new ArgumentException("Cannot execute command with invalid command ID " + command.CommandID, nameof(command));
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            // Only the presence of the file names is checked here. Their type is checked by the
            // cast in Execute.
            if (command.Arguments["FileNames"] == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument 'FileNames' is not supported.");
            }
        }
    }
}
