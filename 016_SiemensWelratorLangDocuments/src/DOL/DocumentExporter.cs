/*
 * Turns a document provider's documents into a map from target file path to text content, hands
 * that map to a writer made by the export factory, and returns the writer's results. Both Export
 * overloads reset the shared dictionary field, fill it through PrepareValidDocumentCollection,
 * write it and then clear it, so calls on one instance share that field. Each path is built from a
 * folder path, a base file name and each document's extension, and is checked against length
 * limits before its content is added.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DACPrivate;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class DocumentExporter : IExporter
    {

        private readonly IExportFactory m_ExportFactory;

        /// <summary>
        /// Rebuilt for each export and emptied after writing; keys are combined file paths and
        /// values are document texts.
        /// </summary>
        private Dictionary<string, string> m_DocumentDictionary;

        #region Constructor
        internal DocumentExporter(IExportFactory exportFactory)
        {
            m_ExportFactory = exportFactory;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Checks an empty folder, an empty file name and a null provider before the provider is
        /// used. For example, folder "out", name "Main" and an extension of ".def" give the key
        /// out/Main.def, with the platform's separator.
        /// </summary>
        public IList<string> Export(string destinationFolder, string fileNameWithoutExtension, IDocumentProvider documentProvider)
        {
            if (destinationFolder.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(destinationFolder), "DestinationFolder cannot be empty");
            }

            if (fileNameWithoutExtension.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(fileNameWithoutExtension), "FileName cannot be empty");
            }

            if (documentProvider == null)
            {
                throw new ArgumentNullException(nameof(documentProvider), "Document Provider cannot be null");
            }

            var documentRoot = documentProvider.GetDocumentRoot();
            m_DocumentDictionary = new Dictionary<string, string>();

            PrepareValidDocumentCollection(documentRoot, fileNameWithoutExtension, destinationFolder);

            var documentWriterResults = m_ExportFactory.CreateDocumentWriter().WriteDocument(destinationFolder, m_DocumentDictionary);
            ClearDocumentDictionary();
            return documentWriterResults;

        }

        /// <summary>
        /// Does no argument checks. The keys are relative paths formed from "src" combined with the
        /// root folder's path, and the writer gets them together with destinationFolder.
        /// </summary>
        public IList<string> Export(string destinationFolder, IDocumentProvider documentProvider)
        {
            m_DocumentDictionary = new Dictionary<string, string>();
            var documentRoot = documentProvider.GetDocumentRoot();
            var basePath = documentRoot.DocumentFolder.Path;
            var documentProviderPath = System.IO.Path.Combine("src", basePath);
            // For SourceAccess(Files), use "entity" as the filename
            var fileNameWithoutExtension = "entity";
            PrepareValidDocumentCollection(documentRoot, fileNameWithoutExtension, documentProviderPath);

            var blockImportResults = m_ExportFactory.CreateDocumentWriter().WriteDocument(destinationFolder, m_DocumentDictionary);
            ClearDocumentDictionary();
            return blockImportResults;
        }

        #endregion


        #region Private methods
        private void PrepareValidDocumentCollection(IDocumentRoot documentRoot, string fileNameWithoutExtension, string documentProviderPath)
        {
            // Limits in characters: 260 for the combined file path and 248 for the folder part.
            // The folder check runs inside the loop, so a root with no documents is never checked
            // and adds nothing.
            var MAX_FILE_PATH_SIZE = 260;
            int MAX_DIRECTORY_PATH_SIZE = 248;

            foreach (IDocument document in documentRoot.Documents)
            {
                string fileName = System.IO.Path.Combine(documentProviderPath, fileNameWithoutExtension + document.FileExtension);
                // One document over either limit stops the whole export with a UserException.
                // Entries already added for earlier documents stay until the next export replaces
                // the dictionary.
                if(fileName.Length > MAX_FILE_PATH_SIZE || documentProviderPath.Length > MAX_DIRECTORY_PATH_SIZE)
                {
                    throw new UserException("FeedbackOpenness", "Openness_Fbk_ExportDocumentTooLongDirectoryOrFileName");
                }
                
                PrepareDocumentDictionary(document, fileName);
            }

        }
        private void PrepareDocumentDictionary(IDocument document, string path)
        {
            // Documents with null or empty content are skipped and produce no entry.
            // Dictionary.Add throws ArgumentException when two documents have the same extension
            // and so map to the same path.
            if (!document.Content.IsNullOrEmpty())
            {
                m_DocumentDictionary.Add(path, document.Content);
            }
        }

        private void ClearDocumentDictionary()
        {
            m_DocumentDictionary.Clear();
        }

        #endregion
    }
}
