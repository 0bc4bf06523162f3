/*
 * Writes a set of named text documents into one folder and returns the full path of each file it
 * wrote. Each dictionary entry's key is the file name and its value is the content, and the
 * injected IExportFileHandler creates the file.
 */
namespace Siemens.Welrator.Lang.Documents.DAC
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Siemens.Welrator.Lang.Documents.DACPrivate;

    internal class DocumentWriter : IDocumentWriter
    {
        private readonly IExportFileHandler m_ExportFileHandler;

        internal DocumentWriter(IExportFileHandler exportFileHandler)
        {
            m_ExportFileHandler = exportFileHandler;
        }

        public IList<string> WriteDocument(string folderPath, Dictionary<string, string> documents)
        {
            IList<string> exported = new List<string>();

            // An empty string is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(folderPath))
            {
                throw new ArgumentNullException(nameof(folderPath), "DestinationFolder cannot be empty");
            }

            foreach (KeyValuePair<string, string> doc in documents)
            {
                // For example, folder "C:\out" and key "a.txt" give "C:\out\a.txt"; a rooted key
                // replaces the folder entirely.
                string filePath = Path.Combine(folderPath, doc.Key);

                // If this throws, files written earlier stay on disk and no list is returned.
                m_ExportFileHandler.CreateFile(filePath, doc.Value);

                exported.Add(filePath);
            }

            return exported;
        }
    }
}
