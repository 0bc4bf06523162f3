/*
 * Stores library files in an ISplDocumentService and lists them from it. WriteFile creates a
 * document with the given name and relative path, turns the string into a UTF-8 memory stream, and
 * hands that stream to the service as the document's content. GetAllFiles wraps each document from
 * the service in a LibraryFile that reads its content on demand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    internal class DocumentServiceLibraryDirectory : ILibraryDirectory
    {
        private readonly ISplDocumentService m_DocumentService;

        public DocumentServiceLibraryDirectory(ISplDocumentService documentService)
        {
            m_DocumentService = documentService ?? throw new ArgumentNullException(nameof(documentService));
        }

        public Result WriteFile(string name, IReadOnlyList<string> relativePath, string content)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (relativePath == null)
            {
                throw new ArgumentNullException(nameof(relativePath));
            }
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            // The document has to exist before content is written, because WriteContent addresses
            // it by the new document's Id. The stream is disposed once the service returns.
            var document = m_DocumentService.CreateDocument(name, relativePath);
            using (var stream = GenerateStreamFromString(content))
            {
                m_DocumentService.WriteContent(document.Id, stream);
            }

            return Result.CreateEmpty();
        }

        /// <summary>
        /// ToList fixes the set of documents at call time, while content is fetched only when a
        /// returned file's GetStream is called.
        /// </summary>
        public IEnumerable<ILibraryFile> GetAllFiles()
        {
            return m_DocumentService.GetDocuments()
                .Select(document => new LibraryFile(m_DocumentService, document))
                .ToList();
        }

        private static Stream GenerateStreamFromString(string content)
        {
            var stream = new MemoryStream();
            // leaveOpen true keeps the MemoryStream usable after the writer is disposed, and
            // Position is reset to 0 so the service reads from the first byte.
            using (var writer = new StreamWriter(stream, Encoding.UTF8, 1024 * 4, true))
            {
                writer.Write(content);
                writer.Flush();
            }

            stream.Position = 0;
            return stream;
        }
    }
}
