using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.CommonServices.Printing;
using static Siemens.Automation.DomainModel.FolderData;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.FormattedShow;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Implements the application command CmdTableSubPasteSpecial. This command pastes the basic objects in the clipboard into the opened watch tables
    /// </summary>
    internal class CmdTableSubPasteSpecial : CommandBase
    {
        #region Properties

        /// <summary>
        /// Gets the command processor.
        /// </summary>
        /// <value><see cref="ICommandProcessor"/> value.</value>
        private ICommandProcessor CommandProcessor
        {
            // Assigned once in the constructor and never null afterwards, because the constructor
            // rejects a null processor.
            get;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdTableSubPasteSpecial"/> class with default settings.
        /// </summary>
        /// <param name="service"><see cref="IVatService"/> value.</param>
        /// <param name="commandProcessor"><see cref="ICommandProcessor"/> value.</param>
        public CmdTableSubPasteSpecial(IVatService service, ICommandProcessor commandProcessor)
            : base(service)
        {
            // Rejected up front so the later CreateCommand, UpdateUI and Execute calls never run
            // against a missing processor.
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            CommandProcessor = commandProcessor;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Execute.
        /// </summary>
        /// <param name="command">command value.</param>
        /// <returns><see cref="CommandResult"/> value.</returns>
        /// <seealso cref="ICommandExecute.Execute"/>
        public override CommandResult Execute(ICommand command)
        {
            // parameter validation and availability check
            CheckCommand(command);

            // This command does no pasting itself; it forwards to "Application.SubPasteSpecial"
            // and returns that command's result.
            var result = SendCommandCommonSubPasteSpecialForVarTable(command);
            return result;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="command">command value.</param>
        /// <param name="simpleDescription">simpleDescription value</param>
        /// <param name="detailedDescription">detailedDescription value</param>
        /// <param name="tooltipText">tooltipText value</param>
        /// <seealso cref="ICommandDescription.GetDescription"/>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CheckCommand(command);

            // Any SourceOperation other than "copy", including a missing argument, gets the move
            // text.
            var sourceOperation = command.Arguments["SourceOperation"] as string;
            // The comparison ignores case, so "Copy" and "COPY" also select the insert text.
            if (String.Equals(sourceOperation, "copy", StringComparison.InvariantCultureIgnoreCase))
            {
                simpleDescription = new MultiLanguageString("DescriptionVarTableSubPasteInsert", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
                detailedDescription = new MultiLanguageString("DescriptionVarTableSubPasteInsert", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
                tooltipText = new MultiLanguageString("DescriptionVarTableSubPasteInsert", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            }
            else
            {
                simpleDescription = new MultiLanguageString("DescriptionVarTableSubPasteMove", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
                detailedDescription = new MultiLanguageString("DescriptionVarTableSubPasteMove", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
                tooltipText = new MultiLanguageString("DescriptionVarTableSubPasteMove", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            }
        }

        /// <summary>
        /// Gets the undo behavior.
        /// </summary>
        /// <param name="command"><see cref="ICommand"/> value.</param>
        /// <returns><see cref="TargetUndoBehavior"/> value.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // parameter validation and availability check
            CheckCommand(command);

            // Undo is collected in the target, which matches the forwarded paste doing the actual
            // edit.
            return TargetUndoBehavior.IsCollectedInTargetAndDone;
        }

        /// <summary>
        /// Is Responsible.
        /// </summary>
        /// <param name="command">command value.</param>
        /// <returns>Determines whether this instance with the specified command is responsible; otherwise, <c>false</c>.returns</returns>
        /// <seealso cref="ICommandExecute.IsResponsible"/>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // An unknown command ID throws here instead of returning false, so callers must route
            // only this ID to this class.
            if ("Application.VarTableSubPasteSpecial" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            // A command without objects also throws rather than returning false.
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            return true;
        }

        /// <summary>
        /// Updates the command UI.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <param name="updateUi">updateUi value.</param>
        /// <returns>True if the UI can be changed, otherwise false</returns>
        /// <seealso cref="ICommandUI.UpdateCommandUI"/>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUi == null)
            {
                throw new ArgumentNullException("updateUi");
            }

            // parameter validation and availability check
            CheckCommand(command);

            // Check first if a VarTableFolder or a VarTableSubfolder is selected. 
            // Otherwise, do nothing in this command.
            ICoreObject folderCO = GetSelectedCommandObject(command);

            // Without exactly one selected object there is no target folder, so the command stays
            // disabled.
            if (folderCO == null)
            {
                return false;
            }

            IBrowsable folderBrowsable = folderCO as IBrowsable;
            if (folderBrowsable == null)
            {
                return false;
            }

            // Only the watch table folder and its subfolders can take a paste; every other
            // browsable type disables the command.
            string typeNameFolder = folderBrowsable.GetBrowsableType().TypeName;
            if (typeNameFolder != null)
            {
                switch (typeNameFolder)
                {
                    case (WatchtablesFolder.FullName):
                    case (WatchtablesFolderSubfolder.FullName):
                        break; // no operation
                    default:
                        return false;
                }
            }
            else
            {
                return false;
            }

            // Get the children underlying the VarTableFolder or the VarTableSubfolder.
            var children = folderCO.GetLinkedObjects(AggregatedElements);

            // Check if there are watchtables in this folder first and 
            // whether watchtables in the cache are opened
            if (children == null || children.Count == 0)
            {
                // An empty but non-null collection still owns resources, so it is disposed before
                // the early return.
                if (children != null)
                {
                    children.Dispose();
                    children = null;
                }
                // An empty folder holds no monitoring tables that could clash, so the command is
                // enabled without checking the clipboard.
                return true;
            }

            // Check whether there are watchtables in this folder and some are open in monitoring mode.
            // In this case, do not enable this command, since editing to opened watch tables is not possible.
            // Otherwise a cache is build with the names of the watchtables and the watchtable itself.
            IDictionary<string, VarTable> watchTablesInCache = new Dictionary<string, VarTable>();
            // Only tables that are fully initialized and currently monitoring, modifying or
            // forcing go into the cache. Closed or idle tables never block a paste.
            for (int i = 0; i < children.Count; i++)
            {
                ICoreObject coChild = children[i];

                VarTable watchTable = Service.GetOpenedVarTable(coChild) as VarTable;
                if (watchTable != null && watchTable.IsInitializedCompletely)
                {
                    if (watchTable.IsMonitoring || watchTable.IsModifying || watchTable.IsForcing)
                    {
                        // Keys are lowercased with the invariant culture, so the name check below
                        // ignores case, e.g. "Table_1" and "TABLE_1" clash. A duplicate name among
                        // the children would make Add throw.
                        watchTablesInCache.Add(watchTable.Name.ToLower(CultureInfo.InvariantCulture), watchTable);
                    }
                }
            }
            // The children are no longer needed once the cache is built, so the collection is
            // released before the clipboard checks.
            children.Dispose();
            children = null;

            // With no busy table there is nothing to clash with, so the command is enabled without
            // looking at the clipboard at all.
            if (watchTablesInCache.Count == 0)
            {
                return true;
            }

            var formatterCache = command.Arguments["FormatterCache"] as IFormatterCache;

            // Check whether allowed objects are in the cliboard
            bool ret = false;
            if (formatterCache != null)
            {
                var formatter = formatterCache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter;
                if (formatter != null)
                {
                    if (formatter.ClipboardTypeDescriptors != null && formatter.ClipboardTypeDescriptors.Count > 0)
                    {
                        // Remote clipboard content is not checked name by name and goes straight
                        // to the application command's UI state.
                        if (formatterCache.ClipboardService.IsRemoteDataObject(formatterCache.SharedDataObject))
                        {
                            updateUi.Enabled = ret = UpdateUICommonSubPasteSpecialForVarTable(command, updateUi);
                        }
                        else
                        {
                            // Only the clipboard objects that match the selection are compared
                            // against the busy tables.
                            var targetClipboardObjects = formatter.GetClipboardObjects(ClipboardObjectRoleFilter.MatchSelected);

                            if (targetClipboardObjects != null && targetClipboardObjects.Count > 0)
                            {
                                for (int i = 0; i < targetClipboardObjects.Count; i++)
                                {
                                    ICoreObject coSource = targetClipboardObjects[i].RealObject as ICoreObject;
                                    if (coSource == null)
                                    {
                                        // One unresolvable, force-table or deleted clipboard
                                        // object disables the whole paste, not just that object.
                                        return false;
                                    }

                                    // Force tables are never allowed to be pasted while any table
                                    // in the folder is busy.
                                    if (coSource.IsTypeOf(VarTableForceData.FullName))
                                    {
                                        return false;
                                    }

                                    // must exist
                                    if (coSource.IsDeleting || coSource.IsDeleted)
                                    {
                                        return false;
                                    }

                                    // The watch table in the clipboard cannot have the same name as an open but not saved watch table.
                                    var source = ((ICoreAttributes)coSource.GetAttributeSet(typeof(ICoreAttributes)));
                                    // Lowercased the same way as the cache keys so that the lookup
                                    // matches regardless of case.
                                    string name = source.Name.ToLower(CultureInfo.InvariantCulture);
                                    if (watchTablesInCache.ContainsKey(name))
                                    {
                                        return false;
                                    }
                                }

                                ret = UpdateUICommonSubPasteSpecialForVarTable(command, updateUi);
                            }
                        }

                    }
                }
            }
            // This stays false when there is no formatter cache, no formatter or no clipboard
            // types, or when the matching clipboard list is empty.
            return ret;
        }

        #region Private helper method

        /// <summary>
        /// Checks the command.
        /// </summary>
        /// <param name="command">command value.</param>
        /// <exception cref="ArgumentNullException">
        /// if command is null
        /// </exception>
        /// <exception cref="VatServiceInvalidOperationException">
        /// if an unsupported operation is detected
        /// </exception>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if ("Application.VarTableSubPasteSpecial" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }
        }

        /// <summary>
        /// Gets the selected command object.
        /// </summary>
        /// <param name="command">command value.</param>
        /// <returns><see cref="ICoreObject"/> value.</returns>
        private static ICoreObject GetSelectedCommandObject(ICommand command)
        {
            ICoreObject selectedCO = null;
            // More than one command object counts as having no selection, so the caller receives
            // null.
            if (command.CommandObjects != null && command.CommandObjects.Count == 1)
            {
                BrowsableSelection bs = command.CommandObjects[0] as BrowsableSelection;
                if (bs != null && bs.SelectedObject != null)
                {
                    selectedCO = bs.SelectedObject as ICoreObject;
                }
                else
                {
                    // Falls back to the raw command object when it is not a browsable selection or
                    // that selection is empty.
                    selectedCO = command.CommandObjects[0] as ICoreObject;
                }
            }

            return selectedCO;
        }


        /// <summary>
        /// Creates the command application sub paste special.
        /// </summary>
        /// <param name="command">command value.</param>
        /// <returns><see cref="ICommand"/> value.</returns>
        /// <exception cref="ArgumentNullException">
        /// if command is null
        /// </exception>
        private ICommand CreateCommandApplicationSubPasteSpecial(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Reuses this command's objects and arguments and copies its working context, so the
            // generic paste works on the same selection.
            ICommand applicationCommand = CommandProcessor.CreateCommand("Application.SubPasteSpecial", command.CommandObjects, command.Arguments);
            applicationCommand.WorkingContext = command.WorkingContext;

            return applicationCommand;
        }

        /// <summary>
        /// Update UI for CommonSubPasteSpecial
        /// </summary>
        /// <param name="command">The command that may be executed.</param>
        /// <param name="updateUI">To update the command controls.</param>
        /// <returns>true if the command is enabled</returns>
        private bool UpdateUICommonSubPasteSpecialForVarTable(ICommand command, ICommandUIUpdate updateUI)
        {
            // this should have been checked in another place, too
            ICommand applicationCommand = CreateCommandApplicationSubPasteSpecial(command);
            if (applicationCommand == null)
            {
                return false;
            }
            // The processor sets updateUI.Enabled, which is then read back as the result.
            CommandProcessor.UpdateUI(updateUI, applicationCommand);
            return updateUI.Enabled;
        }

        /// <summary>
        /// Execute the CommonSubPasteSpecialForVarTable Command
        /// </summary>
        /// <param name="command">command value.</param>
        /// <returns>command value.</returns>       
        private CommandResult SendCommandCommonSubPasteSpecialForVarTable(ICommand command)
        {
            // thus there nothing to do return a sucsessfull command result
            CommandResult res = new CommandResult(CommandReturnCodes.Successful);

            // this should have been checked in another place, too
            ICommand applicationCommand = CreateCommandApplicationSubPasteSpecial(command);
            if (applicationCommand == null)
            {
                // Reported as success even though nothing was pasted.
                return res;
            }

            // Proceed CmdSubPasteSpecial command
            res = CommandProcessor.Execute(applicationCommand).CommandResult;

            return res;
        }

        #endregion
        #endregion
    }
}
