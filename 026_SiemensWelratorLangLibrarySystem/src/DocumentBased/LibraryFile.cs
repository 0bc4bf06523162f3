/*
 * Represents one library file for reading, built either from a document in the document service or
 * from a file on disk. Each constructor captures a delegate that GetStream invokes again on every
 * call, so content is opened only on request. Disk files get an SplDocument with an invalid id and
 * are flagged external when they lie outside the library directory.
 */
using System;
using System.IO;
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    internal class LibraryFile : ILibraryFile
    {
        private readonly Func<Stream> m_GetStreamFunc;

        internal LibraryFile(ISplDocumentService documentService, SplDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            if (documentService == null)
            {
                throw new ArgumentNullException(nameof(documentService));
            }

            // The first segment of the document path is taken as the library name; a null or empty
            // path gives an empty string.
            LibraryName = document.Path?.FirstOrDefault() ?? string.Empty;
            Name = document.Name;
            Extension = Path.GetExtension(document.Name);
            SplDocument = document;
            m_GetStreamFunc = () => documentService.ReadContent(document.Id);
        }

        internal LibraryFile(IFileInfoWrapper fileInfo, string libraryDirectory, string libraryName)
        {
            if (fileInfo == null)
            {
                throw new ArgumentNullException(nameof(fileInfo));
            }
            if (libraryName == null)
            {
                throw new ArgumentNullException(nameof(libraryName));
            }

            LibraryName = libraryName;
            Name = fileInfo.Name;
            Extension = fileInfo.Extension;
            m_GetStreamFunc = fileInfo.OpenRead;
            SplDocument = new SplDocument(SplDocumentId.Invalid, Name, Array.Empty<string>());
            IsExternal = IsLibraryFileExternal(fileInfo, libraryDirectory);
        }

        public string LibraryName { get; }

        public string Name { get; }

        public string Extension { get; }

        public SplDocument SplDocument { get; }

        public Stream GetStream() => m_GetStreamFunc.Invoke();

        public bool IsExternal { get; set; }

        private bool IsLibraryFileExternal(IFileInfoWrapper fileInfo, string libraryDirectory)
        {
            // This is a case-insensitive prefix test on the directory text. For example, with
            // library directory c:\lib, a file in C:\Lib\Sub is internal and a file in D:\Other is
            // external.
            return !fileInfo.DirectoryName .StartsWith(libraryDirectory, StringComparison.OrdinalIgnoreCase);
        }
    }
}
