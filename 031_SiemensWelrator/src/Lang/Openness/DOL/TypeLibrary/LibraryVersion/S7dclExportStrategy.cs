/*
 * Exports a library version object as text by running the "Documents.Export.Opns" command through
 * the platform command processor. DoExport resolves the core object and lets the export run only
 * when that object's IEC PL object offers an IDocumentProvider service; otherwise it throws.
 * ExecuteExportAsText loads the processor and command target through the working context's
 * DlcManager and passes the object, target directory and file name as command arguments. It runs
 * the command synchronously and turns the returned file list into an ExportTransferResult.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    internal class S7dclExportStrategy : ExportStrategyBase, ILibraryVersionExportStrategy
    {
        private const string c_ExportCommandId = "Documents.Export.Opns";
        private const string c_ExportCommandTarget = "Siemens.Simatic.Lang.Documents.UI.CommandHandling.DocumentsExportCommandTargetOpns";

        protected override ExportTransferResult DoExport(DirectoryInfo directoryInfo, string fileNameWithoutExtension, string exportFormat, IVersionObject versionObject)
        {
            // Uses the base class helper to get the object that is handed to the export command.
            ICoreObject coreObjectForExport = GetCoreObjectForExport(versionObject);

            if (this.IsExportAllowed(coreObjectForExport))
            {
                return ExecuteExportAsText(coreObjectForExport, directoryInfo, fileNameWithoutExtension);
            }
            else
            {
                throw new DocumentHandlerException("FeedbackOpenness", "Openness_FeedBack_NotAllowedForSimaticSDExport");
            }
        }

        private ExportTransferResult ExecuteExportAsText(ICoreObject coreObjectForExport, DirectoryInfo directory, string fileNameWithoutExtension)
        {
            var dlcManager = coreObjectForExport.GetWorkingContext().DlcManager;
            // The "as" cast yields null when the component is missing or has another type, which
            // is checked next.
            ICommandProcessor processor = dlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

            if (processor == null)
            {
                throw new InvalidOperationException("Cannot load commandProcessor via DlcManager");
            }
            var command = processor.CreateCommand(c_ExportCommandId);
            // The command takes its selection as a list, so the single object is wrapped in one.
            List<ICoreObject> selectedObjects = new List<ICoreObject>();
            selectedObjects.Add(coreObjectForExport);
            // Argument keys are plain strings, so a misspelling is not caught at compile time.
            command.Arguments["SelectedObjects"] = selectedObjects;
            command.Arguments["DirectoryInfo"] = directory;
            command.Arguments["fileNameWithoutExtension"] = fileNameWithoutExtension;
            command.CommandTarget = dlcManager.Load(c_ExportCommandTarget, true) as ICommandTarget;
            // Synchron makes Execute block until the command is done, so its result can be read
            // right away.
            var commandResult = processor.Execute(command, CommandProcessingStrategy.Synchron).CommandResult;
            // If ReturnValue is not an IList<FileInfo>, this is null and null is passed on instead
            // of a list.
            var fileInfos = commandResult.ReturnValue as IList<FileInfo>;
            return PrepareExportTransferResultFromCommandResult(commandResult, fileInfos == null ? null : fileInfos.ToList());
        }

        private bool IsExportAllowed(ICoreObject coreObjectForExport)
        {
            // The IEC PL object may be null. In that case the service lookup is skipped, and the
            // export is refused.
            var iecPlObject = coreObjectForExport.GetIECPLObject();
            var docProvider = iecPlObject == null ? null : iecPlObject.GetService<IDocumentProvider>();
            return docProvider != null;
        }
    }
}
