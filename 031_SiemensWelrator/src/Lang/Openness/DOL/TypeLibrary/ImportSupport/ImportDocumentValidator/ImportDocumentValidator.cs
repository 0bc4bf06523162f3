using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportDocumentValidator
{
    /// <summary>
    /// Finds the single importable file for a name in a folder by trying each known extension.
    /// </summary>
    internal class ImportDocumentValidator : IImportDocumentValidator
    {
        #region Data fields

        private readonly IDocumentHandlerFactory m_DocumentHandlerFactory;
        #endregion

        #region Constructors

        public ImportDocumentValidator(IDocumentHandlerFactory documentHandlerFactory)
        {
            m_DocumentHandlerFactory = documentHandlerFactory;
        }
        #endregion

        #region Implementation of IImportDocumentValidator

        /// <summary>
        /// Returns true if the given directory contains a type library file inside which can be imported.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        /// <param name="fileName">Name of the file.</param>
        bool IImportDocumentValidator.CanGetImportSupportedFile(DirectoryInfo directoryPath, string fileName)
        {
            FileInfo mandatoryExportedFile = null;
            return TryGetImportSupportedFileFromDirectory(directoryPath, fileName, out mandatoryExportedFile);
        }

        /// <summary>
        /// Returns file which can be imported. Throws in case if mandatory file is not found or duplicate files are found.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        /// <param name="fileName">The mandatory file name.</param>
        FileInfo IImportDocumentValidator.GetImportSupportedFile(DirectoryInfo directoryPath, string fileName)
        {
            // A missing file, a second file with another known extension and an invalid XML file
            // all end in the same exception.
            bool isSuccess = TryGetImportSupportedFileFromDirectory(directoryPath, fileName, out FileInfo mandatoryExportedFile);
            if (!isSuccess || mandatoryExportedFile == null)
            {
                throw new DocumentHandlerException("FeedbackOpenness", "Openness_Feedback_MultipleMandatoryFileExtensions", fileName);
            }
            return mandatoryExportedFile;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns true if the given directory contains a type library file inside which can be imported.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="mandatoryExportedFile">Valid file if found, else null</param>
        private bool TryGetImportSupportedFileFromDirectory(DirectoryInfo directoryPath, string fileName, out FileInfo mandatoryExportedFile)
        {
            mandatoryExportedFile = null;

            if (directoryPath == null || !directoryPath.Exists)
            {
                return false;
            }

            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            string filePathWithoutExtension = Path.Combine(directoryPath.FullName, fileName);
            foreach (var extension in LibraryExportImportConstants.KnownExtensions)
            {
                try
                {
                    string filePath = filePathWithoutExtension + '.' + extension;
                    if (!File.Exists(filePath))
                    {
                        continue;
                    }
                    // A second file with the same name and another known extension makes the
                    // choice ambiguous, so the lookup fails.
                    if (mandatoryExportedFile != null)
                    {
                        // We already have a valid mandatory file. Found a second file so return false with null mandatoryExportedFile.
                        mandatoryExportedFile = null;
                        return false;
                    }
                    mandatoryExportedFile = new FileInfo(filePath);
                }
                catch (PathTooLongException)
                {
                    // A path that is too long is reported as a user error instead of the raw
                    // framework exception.
                    throw new DocumentHandlerException("FeedbackOpenness", "Openness_Fbk_ExportDocumentTooLongDirectoryOrFileName", fileName);
                }
            }
            //Only do this check for the mandatory file. Actual import could still fail for due to invalid xml in other supplementary files.
            return IsValidFile(mandatoryExportedFile);
        }

        /// <summary>
        /// Checks if the given directory contains a valid file which can be imported.
        /// </summary>
        /// <param name="mandatoryExportedFile">The file.</param>
        private bool IsValidFile(FileInfo mandatoryExportedFile)
        {
            if (mandatoryExportedFile == null)
            {
                return false;
            }

            // Only XML files have their content checked; every other known format counts as valid.
            if (GetExportFormat(mandatoryExportedFile) != "XML")
            {
                return true;
            }

            var provider = m_DocumentHandlerFactory.CreateLibraryInformationProvider();
            try
            {
                // Writing a temporary xmlnode as TIA Custom library Information provider does not need a actual node for this scenario.
                XmlNode xmlNode;
                return provider.IsBlockXmlFile(mandatoryExportedFile.FullName, out xmlNode);
            }
            catch (DocumentHandlerException)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the export format.
        /// </summary>
        /// <param name="file">The file.</param>
        private static string GetExportFormat(FileInfo file)
        {
           // FileInfo.Extension includes the leading dot, so index 1 is the text after it; for
           // example, ".xml" gives "XML".
           return (file.Extension.Split('.')[1].ToUpper(CultureInfo.CurrentCulture));
        }
        #endregion
    }
}
