/*
 * Runs one document import from a directory and a file name. The file is resolved through an
 * import document validator, and its upper-case extension picks both the importer and the
 * validators. The target environment check runs first, then the instance name check, and only then
 * is the document imported. The result bundles the imported objects with the importer's library
 * type info and transfer result, which are read after ImportDocument because importers such as
 * AldeDorDocumentImporter fill them during the import. A missing importer or a failed check ends
 * the call with a DocumentHandlerException before anything is imported.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Automation.Opns;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportDocumentValidator;
using Siemens.Welrator.Lang.Openness.DOL.Utility;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal sealed class DocumentImportSupportProvider : IDocumentImportSupportProvider
    {
        private readonly IDocumentHandlerFactory m_DocumentHandlerFactory;
        public DocumentImportSupportProvider(IDocumentHandlerFactory documentHandlerFactory)
        {
            m_DocumentHandlerFactory = documentHandlerFactory;
        }

        /// <summary>
        /// Exposes the factory given to the constructor, reachable only through the interface.
        /// </summary>
        IDocumentHandlerFactory IDocumentImportSupportProvider.DocumentHandlerFactory => m_DocumentHandlerFactory;

        (IList<IBrowsable> importedBrowsables, LibraryTypeInfo libraryTypeInfo, BaseTransferResult transferResult)
            IDocumentImportSupportProvider.GetImportedObjects(DirectoryInfo directoryPath, string filename, IBrowsable targetEnvironment, NameObjectCollection additionalParameters,
                ICreateFromDocumentsValidatorProvider createFromDocumentsValidatorProvider)
        {

            IImportDocumentValidator importDocumentValidator = m_DocumentHandlerFactory.CreateImportDocumentValidator();
            // Turns the directory and file name into the file actually imported, and its extension
            // drives every later step.
            var importFile = importDocumentValidator.GetImportSupportedFile(directoryPath, filename);

            // Format and importer are both keyed on the upper-case extension, so "Block.brivobex" gives
            // "BRIVOBEX".
            var exportFormat = GetExportFormat(importFile);
            IDocumentImporter documentImporter = m_DocumentHandlerFactory.CreateDocumentImporter(exportFormat);
            // An extension the factory has no importer for is reported with the
            // multiple-mandatory-file-extensions message and the file name.
            if (documentImporter == null)
            {
                throw new DocumentHandlerException(DocumentHandlerException.OfflineMessageCatalog,
                    "Openness_Feedback_MultipleMandatoryFileExtensions", filename);
            }
            ITargetEnvironmentValidator targetEnvironmentValidator = createFromDocumentsValidatorProvider.GetTargetEnvironmentValidator(exportFormat);
            // A null validator means the extension needs no target check.
            if (targetEnvironmentValidator != null &&
                !targetEnvironmentValidator.IsTargetEnvironmentCompatible(targetEnvironment))
            {
                throw new DocumentHandlerException(DocumentHandlerException.OfflineMessageCatalog,
                    "Openness_Feedback_TargetNotAllowed");
            }

            IInstanceNameValidator instanceNameValidator = createFromDocumentsValidatorProvider.GetInstanceNameValidator(importFile.FullName, exportFormat);
            // Runs after the target check, so an unsuitable target is reported before a name
            // clash, and a null validator skips the check.
            if (instanceNameValidator != null && !instanceNameValidator.IsInstanceNameAllowed(targetEnvironment))
            {
                throw new DocumentHandlerException(DocumentHandlerException.OfflineMessageCatalog, "Openness_Feedback_InstanceNameExists");
            }

            //Call Importer
            var importedBrowsables = documentImporter.ImportDocument(importFile.FullName, targetEnvironment, additionalParameters);

            return (importedBrowsables, documentImporter.LibraryTypeInfo, documentImporter.TransferResult);
        }

        private static string GetExportFormat(FileInfo file)
        {
            // Takes the text after the first dot of the extension; an extension of ".brivobex" gives
            // "BRIVOBEX". A file without an extension leaves index 1 out of range.
            return file.Extension.Split('.')[1].ToUpper(CultureInfo.InvariantCulture);
        }
    }
}
