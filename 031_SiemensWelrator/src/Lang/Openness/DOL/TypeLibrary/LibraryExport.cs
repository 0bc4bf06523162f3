/*
 * Answers export questions for library types: which formats a type supports, whether a format is
 * valid for a version, which exporter handles a format, and whether export files already exist.
 * Format questions first resolve the type's main visible part, then defer to a format provider or
 * the injected validator. The exporter comes from the export manager, and the file check probes
 * one path per known extension.
 */
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
	internal class LibraryExport : ILibraryExport
	{
		private readonly IDocumentExportManager m_DocumentExportManager;
		private readonly IExportFormatValidator m_ExportFormatValidator;

		internal LibraryExport(IDocumentExportManager documentExportManager, IExportFormatValidator exportFormatValidator)
		{
			// Both dependencies are required here and the fields are readonly, so later calls need
			// no null checks.
			m_DocumentExportManager = documentExportManager ?? throw new ArgumentNullException(nameof(documentExportManager));
			m_ExportFormatValidator = exportFormatValidator ?? throw new ArgumentNullException(nameof(exportFormatValidator));
		}

		public IList<string> GetSupportedExportFormats(ITypeObject typeObject)
		{
			var typeCoreObjectProvider = new TypeCoreObjectProviderForExport();
			var mainVisiblePart = typeCoreObjectProvider.GetMainVisiblePart(typeObject);
			IList<string> supportedExportFormats = GetSupportedFormatsBasedOnBlockLanguage(mainVisiblePart);
			return supportedExportFormats;
		}

		public bool IsValidExportFormat(IVersionObject versionObject, string exportFormat)
		{
			var typeCoreObjectProvider = new TypeCoreObjectProviderForExport();
			// A version is judged by the main visible part of its owning type, the same part used
			// for the type's supported formats.
			var mainVisiblePart = typeCoreObjectProvider.GetMainVisiblePart(versionObject.GetTypeObject());

			return m_ExportFormatValidator.IsValidExportFormat(mainVisiblePart, exportFormat);
		}

		/// <summary>
		/// True if a file with the given name exists under any known extension, for example
		/// "Motor.BRIVOBEX" or "Motor.XML".
		/// </summary>
		public bool AnyExportFileExists(DirectoryInfo directoryInfo, string fileName)
		{
			return GetExportedFileFromDirectory(directoryInfo, fileName).Any<FileInfo>();
		}

		public ILibraryVersionExportStrategy GetExporter(string exportFormat)
		{
			return m_DocumentExportManager.GetLibraryVersionExportStrategy(exportFormat);
		}

		private IList<string> GetSupportedFormatsBasedOnBlockLanguage(ICoreObject mainVisiblePart)
		{
			var libraryExportFormatProvider = new LibraryExportFormatProvider();
			return libraryExportFormatProvider.GetSupportedFormatsBasedOnBlockLanguage(mainVisiblePart);
		}

		private IEnumerable<FileInfo> GetExportedFileFromDirectory(DirectoryInfo directoryPath, string fileName)
		{
			var exportedFiles = new List<FileInfo>();
			// Path.Combine ignores the directory when fileName is already rooted.
			string fullfileName = Path.Combine(directoryPath.FullName, fileName);

			// Hits come back in KnownExtensions order: with only Motor.AWL and Motor.XML present,
			// the list is XML then AWL, and an empty list means none exist.
			foreach (var knwonExtension in LibraryExportImportConstants.KnownExtensions)
			{
				// ChangeExtension replaces any extension already in fileName, so "Motor.v1" is
				// probed as "Motor.BRIVOBEX", not "Motor.v1.BRIVOBEX".
				var fullPath = Path.ChangeExtension(fullfileName, knwonExtension);
				if (File.Exists(fullPath))
				{
					exportedFiles.Add(new FileInfo(fullPath));
				}
			}

			return exportedFiles;
		}
	}
}
