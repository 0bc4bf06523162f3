/*
 * Imports a block document through a PNV block importer. The library block type is read from the
 * document's root node first, then the importer runs with the import-to-not-existing-structures
 * option, and a failed result is turned into an exception. The library type info read on the way
 * is kept in a field, so GetLibraryTypeInfo reports it only after ImportDocument has run; before
 * that, the base class default is returned.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DataExchange.Import.PNV;
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.Library;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal class AldeDorDocumentImporter : DocumentImporterBase
    {
        /// <summary>
        /// Supplies both the library information provider and the PNV block importer; each is
        /// requested from it again on every ImportDocument call.
        /// </summary>
        private readonly IDocumentHandlerFactory m_DocumentHandlerFactory;
        /// <summary>
        /// Set by GetLibraryBlockType during ImportDocument and null until then, which is what
        /// GetLibraryTypeInfo checks.
        /// </summary>
        private LibraryTypeInfo m_LibraryTypeInfo;

        public AldeDorDocumentImporter(IDocumentHandlerFactory documentHandlerFactory)
        {
            m_DocumentHandlerFactory = documentHandlerFactory;
        }

        public override IList<IBrowsable> ImportDocument(string fileFullPath, IBrowsable targetEnvironment, NameObjectCollection additionalParameters = null)
        {
            var libraryInformationProvider = m_DocumentHandlerFactory.CreateLibraryInformationProvider();
            // Must run before the import, because the block type it returns is an argument of
            // ExecuteImportCommand.
            var libraryBlockType = GetLibraryBlockType(fileFullPath, libraryInformationProvider);
            var pnvBlockImporter = m_DocumentHandlerFactory.CreatePnvBlockImporter();
            const Automation.DataExchange.Import.ImportOptions importOption = Automation.DataExchange.Import.ImportOptions.ImportToNotExistingStructures;
            var executionResult = pnvBlockImporter.ExecuteImportCommand(fileFullPath, targetEnvironment, additionalParameters, libraryBlockType, importOption);
            // User errors are wrapped with their message id; other failed results with an exception
            // rethrow it.
            if (executionResult.ReturnCode != CommandReturnCodes.Success && executionResult.Exception is UserExceptionBase exception)
            {
                throw new DocumentHandlerException(exception, DocumentHandlerException.OfflineMessageCatalog,
                    exception.MessageId, executionResult.Exception.Message);
            }
            if (executionResult.ReturnCode != CommandReturnCodes.Success && executionResult.Exception != null)
            {
                throw executionResult.Exception;
            }
            var importedBrowsables = new List<IBrowsable>();
            // Copies the items into a list so the caller gets an IList; the return value has to be
            // an IBrowsableCollection for the loop to run.
            foreach (IBrowsable importedBrowsable in executionResult.ReturnValue as IBrowsableCollection)
            {
                importedBrowsables.Add(importedBrowsable);
            }
            return importedBrowsables;
        }

        private LibBlockType GetLibraryBlockType(string fileFullPath, ILibraryInformationProvider libraryInformationProvider)
        {
            // Reads the file to get its root node, and the library information, with the block
            // type, is taken from that node.
            var isNewBlockType = libraryInformationProvider.IsBlockXmlFile(fileFullPath, out var currentRootNode);
            m_LibraryTypeInfo = libraryInformationProvider.GetLibInformation(currentRootNode);
            var libraryBlockType = m_LibraryTypeInfo.LibBlockType;
            return libraryBlockType;
        }

        protected override LibraryTypeInfo GetLibraryTypeInfo()
        {
            // Falls back to a newly built default when no import has run yet or the provider gave
            // back null.
            return m_LibraryTypeInfo ?? base.GetLibraryTypeInfo();
        }
    }
}
