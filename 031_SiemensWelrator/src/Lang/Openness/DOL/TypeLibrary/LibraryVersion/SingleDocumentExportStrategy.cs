/*
 * Exports a block as one generated source file by building the
 * "IECPL.BlockLogic.GenerateSourceFromBlocksOpenness" command and handing it to the injected
 * exporter rather than to the command processor. The command processor is still needed to create
 * the command. The file name is the base name plus an extension derived from the format string,
 * and that one file is reported as exported when the command succeeds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.Openness.Mapper;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
	internal class SingleDocumentExportStrategy : ExportStrategyBase
	{
		private const string s_CommandIDGenerateSourceFromBlockOpenness = "IECPL.BlockLogic.GenerateSourceFromBlocksOpenness";

		/// <summary>
		/// Injected so the step that runs the command can be replaced; the constructor rejects
		/// null.
		/// </summary>
		private readonly IGenerateSourceFromBlocksHandlingExporter m_GenerateSourceFromBlocksHandlingExporter;

		internal SingleDocumentExportStrategy(IGenerateSourceFromBlocksHandlingExporter generateSourceFromBlocksHandlingExporter)
		{
			m_GenerateSourceFromBlocksHandlingExporter = generateSourceFromBlocksHandlingExporter ?? throw new ArgumentNullException("generateSourceFromBlocksHandlingExporter");
		}

		private string GetFileExtension(string exportFormat)
		{
			// For example, format "BRIVOBEX" gives ".brivobex"; the format is assumed non-null.
			return "." + exportFormat.ToLower(CultureInfo.InvariantCulture);
		}

		protected override ExportTransferResult DoExport(DirectoryInfo directoryInfo, string fileNameWithoutExtension, string exportFormat, IVersionObject versionObject)
		{
			// The working context comes from the version's core object, whereas the AldeDor
			// strategy uses the type object's.
			IWorkingContext workingContext = versionObject.CoreObject.GetWorkingContext();
			IMapper mapper = workingContext.DlcResolver.Get<IMapperInstance>().GetMapper();
			if (mapper == null)
			{
				throw new InvalidOperationException("Mapper instance should not be null");
			}
			ICommandProcessor commandProcessor = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
			if (commandProcessor == null)
			{
				throw new InvalidOperationException("Cannot load commandProcessor via DlcManager");
			}
			// CoreObjectToExport is both the command object and, cast to IBrowsable, the single
			// entry of the "blocks" parameter; if it is not an IBrowsable, that entry is null.
			ICommand command = commandProcessor.CreateCommand("IECPL.BlockLogic.GenerateSourceFromBlocksOpenness", new ICoreObject[1] { CoreObjectToExport });
			// For example, "C:\out", "FC1" and format "AWL" give "C:\out\FC1.awl".
			string path = Path.Combine(directoryInfo.FullName, fileNameWithoutExtension + GetFileExtension(exportFormat));
			try
			{
				FileInfo fileInfo = new FileInfo(path);
				List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>
				{
					new KeyValuePair<string, object>("sourceFile", fileInfo),
					new KeyValuePair<string, object>("blocks", new IBrowsable[1]
					{
						CoreObjectToExport as IBrowsable
					})
				};
				command.Arguments["Parameters"] = parameters;
				command.Arguments["Mapper"] = mapper;
				// The exporter executes the command itself, so no processing strategy is chosen
				// here.
				CommandResult commandResult = m_GenerateSourceFromBlocksHandlingExporter.Export(workingContext, command);
				return PrepareExportTransferResultFromCommandResult(commandResult, new List<FileInfo>
				{
					fileInfo
				});
			}
			catch (PathTooLongException)
			{
				throw new DocumentHandlerException("FeedbackOpenness", "Openness_Fbk_ExportDocumentTooLongDirectoryOrFileName", fileNameWithoutExtension);
			}
		}
	}
}
