/*
 * Files are exported and imported by choosing a format from the file extension and handing the
 * work to exporters and importers built by the injected factory. Export checks its inputs, makes
 * sure the target path has a supported extension, wraps each core object in a table storage and
 * writes them through one stream. TryImport checks all paths first, then imports each supported
 * file in turn and collects the core objects of the tables it reads. Expected I/O and format
 * errors are reported to the feedback context instead of being thrown, so callers learn the
 * outcome from the feedback and, on import, from the returned flag.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange
{
	/// <summary>
	/// Exports and imports watch tables to and from files.
	/// </summary>
	internal class VatDataExchangeService : IVatDataExchangeService
	{
		private IVatDataExchangerFactory m_exhangerFactory;

		/// <summary>
		/// Constructor
		/// </summary>
		public VatDataExchangeService(IVatDataExchangerFactory exhangerFactory)
		{
			if (exhangerFactory == null)
			{
				throw new ArgumentNullException("exhangerFactory");
			}

			m_exhangerFactory = exhangerFactory;
		}

		/// <inheritdoc />
		public void Export(IEnumerable<ICoreObject> objectsToExport, String destPath, IVatDataExchangeFeedback feedbackContext)
		{
			// Validation runs before the try block, so argument errors are thrown to the caller
			// and not logged as feedback.
			VerifyExportParameters(objectsToExport, destPath);

			StreamWriter writer = null;
			try
			{
				// Because the extension is fixed up first, CreateExporter always receives a
				// supported extension here.
				FileInfo destFileInfo = EnsureExtensionAndCreateFileInfo(destPath);
				IVatExporter exporter = m_exhangerFactory.CreateExporter(destFileInfo.Extension);
				IEnumerable<IVarTableStorage> storages = ConvertToVarTableStorages(objectsToExport);
				writer = destFileInfo.CreateText();
				exporter.Export(storages, writer);
				feedbackContext.LogSuccess();
			}
			catch (IOException ex)
			{
				feedbackContext.LogError(ex.Message);
			}
			finally
			{
				// Writer stays null when a step before CreateText throws, so disposal is only
				// attempted for a stream that was opened.
				if (writer != null)
				{
					writer.Dispose();
				}
			}
		}

		private void VerifyExportParameters(IEnumerable<ICoreObject> objectsToExport, String path)
		{
			if (objectsToExport == null)
			{
				throw new ArgumentNullException("objectsToExport");
			}

			// A blank path such as "   " is reported as ArgumentNullException too, not as
			// ArgumentException.
			if (String.IsNullOrWhiteSpace(path))
			{
				throw new ArgumentNullException("path");
			}

			// Every object is type-checked before any file is created, so one wrong object
			// prevents the whole export.
			foreach (ICoreObject objectToExport in objectsToExport)
			{
				if (!objectToExport.IsTypeOf(typeof(VarTableData)))
				{
					throw new ArgumentException("All objects to be exported must be type of VarTableData", "objectsToExport");
				}
			}
		}

		private FileInfo EnsureExtensionAndCreateFileInfo(String path)
		{
			FileInfo fileInfo = new FileInfo(path);
			String extension = fileInfo.Extension;
			// For a path such as "table.txt", the original extension is kept and the XML extension
			// is appended after it; a path with no extension gets the same treatment.
			if (!IsFileExtensionSupported(extension))
			{
				path += VatStringDefs.DataExchange.FileTypes.Xml;
				fileInfo = new FileInfo(path);
			}

			return fileInfo;
		}

		private IEnumerable<IVarTableStorage> ConvertToVarTableStorages(IEnumerable<ICoreObject> objectsToExport)
		{
			// Building a list enumerates the source sequence right away, which is its second pass
			// after VerifyExportParameters.
			List<IVarTableStorage> storages = new List<IVarTableStorage>();
			foreach (ICoreObject objectToExport in objectsToExport)
			{
				storages.Add(new VarTableStorage(objectToExport, null));
			}

			return storages;
		}

		/// <inheritdoc />
		public Boolean TryImport(ICoreObject destFolder, String[] sourceFiles, Boolean silentMode, IVatDataExchangeFeedback feedbackContext, out IEnumerable<ICoreObject> outImportedTables)
		{
			VerifyImportParameters(destFolder, sourceFiles);

			List<ICoreObject> importedTables = new List<ICoreObject>();
			// The out parameter is bound before the try block, so it is set even when false is
			// returned; tables imported from earlier files remain in it after a later file fails.
			outImportedTables = importedTables;

			try
			{
				IList<FileInfo> sourceFileInfos = ConvertToSourceFileInfos(sourceFiles);
				foreach (FileInfo sourceFileInfo in sourceFileInfos)
				{
					// Files with an unsupported extension are skipped without any feedback, and
					// success is still logged afterwards.
					if (IsFileExtensionSupported(sourceFileInfo.Extension))
					{
						IVatImporter importer = m_exhangerFactory.CreateImporter(destFolder, sourceFileInfo.Extension, silentMode);
						using (StreamReader reader = sourceFileInfo.OpenText())
						{
							IEnumerable<IVarTableStorage> importedStorages = importer.Import(reader);
							VarTableStorage.ResetWebServerAttributesIn(importedStorages);
							AddToImportedTables(importedTables, importedStorages);
						}
					}
				}

				// An empty sourceFiles array reaches this point directly and reports success with
				// no tables.
				feedbackContext.LogSuccess();
				return true;
			}
			catch (VatServiceImpExpException ex)
			{
				feedbackContext.LogError(ex.Message);
				return false;
			}
			catch (DirectoryNotFoundException ex)
			{
				feedbackContext.LogError(ex.Message);
				return false;
			}
			catch (FileNotFoundException ex)
			{
				feedbackContext.LogError(ex.Message);
				return false;
			}
			catch (IOException ex)
			{
				feedbackContext.LogError(ex.Message);
				return false;
			}
			catch (FormatException ex)
			{
				feedbackContext.LogError(ex.Message);
				return false;
			}
			catch (XmlSchemaValidationException ex)
			{
				feedbackContext.LogError(ex.Message);
				return false;
			}
			catch (XmlException ex)
			{
				feedbackContext.LogError(ex.Message);
				return false;
			}
		}

		private void AddToImportedTables(ICollection<ICoreObject> importedTables, IEnumerable<IVarTableStorage> importedStorages)
		{
			foreach (IVarTableStorage importedStorage in importedStorages)
			{
				importedTables.Add(importedStorage.CoreObject);
			}
		}

		private Boolean IsFileExtensionSupported(String fileExtension)
		{
			// Comparison ignores case, so ".XML" and ".Csv" are accepted; a null extension matches
			// neither.
			return String.Equals(fileExtension, VatStringDefs.DataExchange.FileTypes.Xml, StringComparison.InvariantCultureIgnoreCase)
				|| String.Equals(fileExtension, VatStringDefs.DataExchange.FileTypes.Csv, StringComparison.InvariantCultureIgnoreCase);
		}

		private IList<FileInfo> ConvertToSourceFileInfos(String[] sourceFiles)
		{
			List<FileInfo> sourceFileInfos = new List<FileInfo>(sourceFiles.Length);
			for (int index = 0; index < sourceFiles.Length; index++)
			{
				sourceFileInfos.Add(new FileInfo(sourceFiles[index]));
			}

			return sourceFileInfos;
		}

		private void VerifyImportParameters(ICoreObject destFolder, String[] sourceFiles)
		{
			if (destFolder == null)
			{
				throw new ArgumentNullException("destFolder");
			}

			if (sourceFiles == null)
			{
				throw new ArgumentNullException("sourceFiles");
			}

			// All entries are checked before any file is opened, so one blank entry aborts the
			// whole import.
			foreach (String sourceFile in sourceFiles)
			{
				if (String.IsNullOrWhiteSpace(sourceFile))
				{
					throw new ArgumentException("One of the files to be imported is invalid!", "sourceFiles");
				}
			}
		}
	}
}
