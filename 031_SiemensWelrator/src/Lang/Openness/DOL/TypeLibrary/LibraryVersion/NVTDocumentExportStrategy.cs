/*
 * Exports a document-handle library version through the "OpennessExport.Documents.Nvt" command,
 * run synchronously against a command target loaded from the DlcManager. The document handle is
 * turned into its browsable document, which becomes the only selected object, with the target
 * directory and base file name. The files the command returns become the exported documents
 * through the base class.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
	internal class NVTDocumentExportStrategy : ExportStrategyBase
	{
		private const string c_CommandProcessorServiceId = "Siemens.Automation.CommonServices.CommandProcessor";

		private const string c_ExportCommandId = "OpennessExport.Documents.Nvt";

		private const string c_ExportCommandTarget = "Siemens.Simatic.Lang.Documents.UI.CommandHandling.DocumentsExportCommandTargetOpns";

		/// <summary>
		/// Empty override: the base know-how-protection check is not run here, so Export goes
		/// straight to DoExport.
		/// </summary>
		protected override void CheckExportAllowed()
		{
		}

		protected override ExportTransferResult DoExport(DirectoryInfo directoryInfo, string fileNameWithoutExtension, string exportFormat, IVersionObject versionObject)
		{
			// exportFormat and versionObject are not used; the object comes from
			// CoreObjectToExport.
			return ExecuteExportAsText(CoreObjectToExport, directoryInfo, fileNameWithoutExtension);
		}

		private ExportTransferResult ExecuteExportAsText(ICoreObject coreObjectForExport, DirectoryInfo directory, string fileNameWithoutExtension)
		{
			IBrowsable documentBrowsableFromDocumentHandle = PlcDocumentWrapper.GetDocumentBrowsableFromDocumentHandle(coreObjectForExport);
			ICommandProcessor commandProcessor = (ICommandProcessor)coreObjectForExport.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
			ICommand command = commandProcessor.CreateCommand("OpennessExport.Documents.Nvt");
			List<IBrowsable> value = new List<IBrowsable>
			{
				documentBrowsableFromDocumentHandle
			};
			command.Arguments["SelectedObjects"] = value;
			command.Arguments["DirectoryInfo"] = directory;
			command.Arguments["fileNameWithoutExtension"] = fileNameWithoutExtension;
			// The command target is loaded as a required service and cast directly to
			// ICommandTarget.
			command.CommandTarget = (ICommandTarget)coreObjectForExport.GetWorkingContext().DlcManager.Load("Siemens.Simatic.Lang.Documents.UI.CommandHandling.DocumentsExportCommandTargetOpns", isRequiredService: true);
			CommandResult commandResult = commandProcessor.Execute(command, CommandProcessingStrategy.Synchronous).CommandResult;
			// If the return value is not an IList<FileInfo>, null is passed on and the base class
			// reports Error even for a successful return code.
			IList<FileInfo> value2 = commandResult.ReturnValue as IList<FileInfo>;
			return PrepareExportTransferResultFromCommandResult(commandResult, (value2 != null) ? value2.ToList() : null);
		}
	}
}
