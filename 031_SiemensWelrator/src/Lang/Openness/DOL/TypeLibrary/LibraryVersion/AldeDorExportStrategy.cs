/*
 * Exports a library version as one XML document by running a context-export command synchronously
 * through a command processor. DoExport maps each of four recognised format strings to an
 * ExportOptions value, and only the fourth also drops document info. Any other format returns an
 * error result without running anything. The command exports CoreObjectToExport from the base
 * class, together with the mapper and the cultures the version uses, and the base class turns the
 * command result into the transfer result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Automation.DataExchange.Export;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.Mapper;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
	internal class AldeDorExportStrategy : ExportStrategyBase
	{
		private const string c_ExportFileExtension = ".xml";

		/// <summary>
		/// The format must match one of the four case strings exactly, including letter case; an
		/// unknown format throws nothing and returns State Error with the generic failure message
		/// and no documents.
		/// </summary>
		protected override ExportTransferResult DoExport(DirectoryInfo directoryInfo, string fileNameWithoutExtension, string exportFormat, IVersionObject versionObject)
		{
			switch (exportFormat)
			{
			case "AldeDorWithExportOptionsNone":
				return ExecuteSimanticMLExportCommand(versionObject, directoryInfo, fileNameWithoutExtension, ExportOptions.None);
			case "AldeDorWithExportOptionsWithDefaults":
				return ExecuteSimanticMLExportCommand(versionObject, directoryInfo, fileNameWithoutExtension, ExportOptions.WithDefaults);
			case "AldeDorWithExportOptionsWithReadOnly":
				return ExecuteSimanticMLExportCommand(versionObject, directoryInfo, fileNameWithoutExtension, ExportOptions.WithReadOnly);
			case "AldeDorWithExportOptionsWithoutDocumentInfo":
				// Only this format passes DocumentInfoOptions.None; the other three keep the
				// default DocumentInfoOptions.All.
				return ExecuteSimanticMLExportCommand(versionObject, directoryInfo, fileNameWithoutExtension, ExportOptions.None, DocumentInfoOptions.None);
			default:
				return new ExportTransferResult
				{
					ExportedDocuments = new List<FileInfo>(),
					Messages = new List<string>
					{
						GetExportFailedMessage()
					},
					State = TransferResultState.Error
				};
			}
		}

		/// <summary>
		/// The mapper, command processor and used cultures are each checked, and a null one throws
		/// InvalidOperationException before any file path is built. The target is the directory
		/// plus the name plus ".xml", so "C:\out" and "FB1" give "C:\out\FB1.xml".
		/// </summary>
		private ExportTransferResult ExecuteSimanticMLExportCommand(IVersionObject versionObject, DirectoryInfo directoryInfo, string fileName, ExportOptions exportOption, DocumentInfoOptions documentInfoOptions = DocumentInfoOptions.All)
		{
			// The mapper and DlcManager come from the type object's working context, while the
			// cultures come from the version's own core object.
			ITypeObject typeObject = versionObject.GetTypeObject();
			IWorkingContext workingContext = typeObject.CoreObject.GetWorkingContext();
			IMapper mapper = workingContext.DlcResolver.Get<IMapperInstance>().GetMapper();
			if (mapper == null)
			{
				throw new InvalidOperationException("Mapper instance should not be null");
			}
			ICommandProcessor commandProcessor = (ICommandProcessor)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
			if (commandProcessor == null)
			{
				throw new InvalidOperationException("Cannot load commandProcessor via DlcManager");
			}
			ICommand command = commandProcessor.CreateCommand("DataExchange.ContextExportHandler");
			IList<CultureInfo> usedCultures = versionObject.CoreObject.GetService<ICultureManager>().GetUsedCultures();
			if (usedCultures == null)
			{
				throw new InvalidOperationException("Version cultures should not be null");
			}
			// The object exported is CoreObjectToExport, which the base class resolves from the
			// version recorded by Export, not the versionObject argument itself.
			command.CommandObjects = new ICoreObject[1]
			{
				CoreObjectToExport
			};
			try
			{
				FileInfo fileInfo = new FileInfo(Path.Combine(directoryInfo.FullName, fileName + ".xml"));
				command.Arguments["ActionName"] = "Export";
				command.Arguments["Parameters"] = new List<KeyValuePair<string, object>>
				{
					new KeyValuePair<string, object>("exportFileInfo", fileInfo),
					new KeyValuePair<string, object>("exportOptions", exportOption),
					new KeyValuePair<string, object>("documentInfoOptions", documentInfoOptions)
				};
				command.Arguments["RequiresInputValidation"] = false;
				command.Arguments["DisableCommandTargetAccessControl"] = true;
				command.Arguments["IsTransactionBoundary"] = false;
				command.Arguments["Mapper"] = mapper;
				// Copies the cultures into a new list for the command's argument.
				command.Arguments["ExportCultures"] = new List<CultureInfo>(usedCultures);
				// Execution is synchronous, so the command has finished when this returns; the
				// expected file is listed as exported on success, and whether it exists is not
				// checked here.
				CommandResult commandResult = commandProcessor.Execute(command, CommandProcessingStrategy.Synchronous).CommandResult;
				return PrepareExportTransferResultFromCommandResult(commandResult, new List<FileInfo>
				{
					fileInfo
				});
			}
			catch (PathTooLongException)
			{
				// A PathTooLongException from building the FileInfo or running the command becomes
				// a DocumentHandlerException carrying the name without extension.
				throw new DocumentHandlerException("FeedbackOpenness", "Openness_Fbk_ExportDocumentTooLongDirectoryOrFileName", fileName);
			}
		}
	}
}
