using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using static Siemens.Automation.DomainModel.FolderData;
using FolderData = Siemens.Automation.DomainModel.FolderData;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Implements the export command of the VAT service.
    /// </summary>
    internal class CmdVarTableExport : CommandBase
    {
        private IVatDataExchangeService DataExchangeService { get; }

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdVarTableExport"/> class.
        /// The wrapped <see cref="CommandBase"/> methods are not invoked. This is the responsibility of the implementer.
        /// </summary>
        /// <param name="service">The hosting IVatService instance.</param>
        /// <param name="dataExchangeService">The data exchange service instance</param>
        internal CmdVarTableExport(IVatService service, IVatDataExchangeService dataExchangeService)
            : base(service)
        {
            if (dataExchangeService == null)
            {
                throw new ArgumentNullException("dataExchangeService");
            }
            DataExchangeService = dataExchangeService;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">Command object as input for the execution.</param>
        /// <returns>
        /// Result of the command execution.
        /// </returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CheckCommand(command);

            IList objectsToExport = command.CommandObjects;
            // Not reachable after CheckCommand, which already throws on an empty object list.
            if (objectsToExport.Count == 0)
            {
                return new CommandResult(CommandReturnCodes.Successful);
            }

            bool showDialog = false;
            
            if (command.Arguments["ShowDialog"] != null)
            {
                // A missing ShowDialog argument means no dialog.
                showDialog = (bool)command.Arguments["ShowDialog"];
            }

            List<ICoreObject> listOfObjectsToExport = new List<ICoreObject>();
            foreach (object objectToExport in objectsToExport)
            {
                // An object that is not an ICoreObject is skipped; the remaining objects are still exported.
                if (!(objectToExport is ICoreObject))
                {
                    continue;
                }

                ICoreObject coreObject = (ICoreObject)objectToExport;

                if (coreObject.IsTypeOf(VarTableData.FullName)
                    || coreObject.IsTypeOf(VarTableForceData.FullName))
                {
                    // Tables are added only once, so a table selected both directly and through
                    // its folder is exported a single time.
                    if (!listOfObjectsToExport.Contains(coreObject))
                    {
                        listOfObjectsToExport.Add(coreObject);
                    }
                }
                else if (coreObject.IsTypeOf(FolderData.FullName))
                {
                    GetTablesFromFolder(coreObject, listOfObjectsToExport);
                }
            }

            // Only the first file name is used; an empty array throws IndexOutOfRangeException.
            string[] fileNames = (string[])command.Arguments["FileNames"];
            VatDataExchangeFeedback feedback = new VatDataExchangeFeedback(Service.FeedbackService.DefaultContext, showDialog, false);


            DataExchangeService.Export(listOfObjectsToExport, fileNames[0], feedback);

            return new CommandResult(CommandReturnCodes.Successful);
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <param name="simpleDescription">SimpleDescription value</param>
        /// <param name="detailedDescription">DetailedDescription value</param>
        /// <param name="tooltipText">TooltipText value</param>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            CheckCommand(command);

            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// Returns the command State.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <returns>
        /// IsEmpty.
        /// </returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // parameter validation and availability check
            CheckCommand(command);

            // Export changes no project data, so it adds nothing to undo.
            return TargetUndoBehavior.IsEmpty;
        }

        /// <summary>
        /// Determines whether this instance is responsible for the specified command.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <returns>
        /// 	<c>true</c> if this instance is responsible for the specified command; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Unlike the paste command, a different ID returns false here instead of throwing.
            return ("IECPL.VatService.VarTableExport" == command.CommandID);
        }

        /// <summary>
        /// Updates the UI state of the command.
        /// <param name="command">The command that may be executed.</param>
        /// <param name="updateUI">The sender of this call.</param>
        /// <returns>true</returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // parameter validation and availability check
            CheckCommand(command);
            return true;
        }
        #endregion

        #region Private helper methods

        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID != "IECPL.VatService.VarTableExport")
            {
                throw new ArgumentException("Cannot execute command with invalid command ID " + command.CommandID, "command");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            if (command.Arguments["FileNames"] == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument 'FileNames' is not supported.");
            }
        }

        /// <summary>
        /// Recurses into subfolders, adding each watch or force table once to the shared list.
        /// Other folder types are ignored.
        /// </summary>
        private static void GetTablesFromFolder(ICoreObject folder, List<ICoreObject> objectsToExport)
        {
            IBrowsable browsable = folder as IBrowsable;
            if (browsable != null)
            {
                string typeNameFolder = browsable.GetBrowsableType().TypeName;
                if (typeNameFolder != null)
                {
                    switch (typeNameFolder)
                    {
                        
                        case (WatchtablesFolder.FullName):
                        case (WatchtablesFolderSubfolder.FullName):
                            // Get the underlying children and check its type:
                            // If it is a subfolder, then iterate over its children. 
                            // If it is a watchtable, ok, add it to the list of watchtables
                            var linkedObjects = folder.GetLinkedObjects(AggregatedElements);
                            foreach (ICoreObject coChild in linkedObjects)
                            {
                                if (coChild.IsTypeOf(VarTableData.FullName)
                                    || coChild.IsTypeOf(VarTableForceData.FullName))
                                {
                                    if (!objectsToExport.Contains(coChild))
                                    {
                                        objectsToExport.Add(coChild);
                                    }
                                }
                                else if (coChild.IsTypeOf(FolderData.FullName))
                                {
                                    GetTablesFromFolder(coChild, objectsToExport);
                                }
                            }
                            // If an exception is thrown while iterating or recursing, this Dispose
                            // is skipped.
                            linkedObjects.Dispose();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        #endregion
    }

}
