/*
 * Template base for the library-version export strategies: Export records the version, runs the
 * overridable CheckExportAllowed, then calls the subclass's DoExport. The object to export is
 * resolved on first use from the recorded version and cached, so the checks and the export see the
 * same object. PrepareExportTransferResultFromCommandResult converts a command result and a file
 * list into an ExportTransferResult carrying a resource-based success or failure message.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
	internal abstract class ExportStrategyBase : ILibraryVersionExportStrategy
	{
		private const string s_FeedbackOpennessDll = "Siemens.Simatic.Lang.BlockLogic";

		private const string s_FeedbackOpennessResources = "Siemens.Simatic.PlcLanguages.BlockLogic._Implementation.Openness.FeedbackOpenness";

		private IVersionObject m_VersionObject;

		private ICoreObject m_CoreObjectToExport;

		/// <summary>
		/// Lazily resolved through GetCoreObjectForExport from m_VersionObject on first read, then
		/// kept in m_CoreObjectToExport for the instance.
		/// </summary>
		protected ICoreObject CoreObjectToExport => m_CoreObjectToExport ?? (m_CoreObjectToExport = GetCoreObjectForExport(m_VersionObject));

		protected abstract ExportTransferResult DoExport(DirectoryInfo directoryInfo, string fileNameWithoutExtension, string exportFormat, IVersionObject versionObject);

		/// <summary>
		/// Checks run in this order: a failed return code with an exception rethrows it; a failed
		/// return code without one gives Error; success with a null or empty file list also gives
		/// Error; otherwise Success. For example, Success plus one FileInfo yields State Success,
		/// that one document and the success message.
		/// </summary>
		internal ExportTransferResult PrepareExportTransferResultFromCommandResult(CommandResult commandResult, List<FileInfo> exportedFiles)
		{
			ExportTransferResult exportTransferResult;
			string exportSuccessMessage = GetExportSuccessMessage();
			string exportFailedMessage = GetExportFailedMessage();
			if (commandResult.ReturnCode != CommandReturnCodes.Success && commandResult.Exception != null)
			{
				// Rethrowing the stored exception object with "throw" resets its stack trace to
				// this point.
				throw commandResult.Exception;
			}
			if (commandResult.ReturnCode != CommandReturnCodes.Success)
			{
				exportTransferResult = new ExportTransferResult
				{
					ExportedDocuments = new List<FileInfo>(),
					Messages = new List<string>
					{
						exportFailedMessage
					},
					State = TransferResultState.Error
				};
				return exportTransferResult;
			}
			if (exportedFiles == null || !exportedFiles.Any())
			{
				exportTransferResult = new ExportTransferResult
				{
					ExportedDocuments = new List<FileInfo>(),
					Messages = new List<string>
					{
						exportFailedMessage
					},
					State = TransferResultState.Error
				};
				return exportTransferResult;
			}
			exportTransferResult = new ExportTransferResult
			{
				ExportedDocuments = exportedFiles,
				Messages = new List<string>
				{
					exportSuccessMessage
				},
				State = TransferResultState.Success
			};
			return exportTransferResult;
		}

		/// <summary>
		/// Both messages are looked up by resource key and rendered with
		/// CultureInfo.InvariantCulture.
		/// </summary>
		protected static string GetExportSuccessMessage()
		{
			return new MultiLanguageString("Openness_Feedback_ExportAsDocumentSuccess", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic._Implementation.Openness.FeedbackOpenness").ToString(CultureInfo.InvariantCulture);
		}

		protected string GetExportFailedMessage()
		{
			string result = new MultiLanguageString("Openness_Feedback_ExportAsDocumentFail", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic._Implementation.Openness.FeedbackOpenness").ToString(CultureInfo.InvariantCulture);
			return result;
		}

		protected ICoreObject GetCoreObjectForExport(IVersionObject versionObject)
		{
			return VersionCoreObjectProviderForExport.GetRequiredCoreObjectForExport(versionObject);
		}

		/// <summary>
		/// The default check rejects know-how-protected objects; SimaticSDExportStrategy extends it
		/// and NVTDocumentExportStrategy replaces it with nothing.
		/// </summary>
		protected virtual void CheckExportAllowed()
		{
			if (InternalUtilities.IsKnowHowProtected(CoreObjectToExport))
			{
				throw new DocumentHandlerException("FeedbackOpenness", "Openness_Fbk_KHPBlockExportImport");
			}
		}

		/// <summary>
		/// The version must be stored first because CheckExportAllowed and DoExport read
		/// CoreObjectToExport, which resolves from it; a failing check throws before anything is
		/// exported.
		/// </summary>
		public ExportTransferResult Export(DirectoryInfo directoryInfo, string fileNameWithoutExtension, string exportFormat, IVersionObject versionObject)
		{
			m_VersionObject = versionObject;
			CheckExportAllowed();
			return DoExport(directoryInfo, fileNameWithoutExtension, exportFormat, versionObject);
		}
	}
}
