using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    /// <summary>
    /// The document library service of a working context, made by <see cref="DocumentLibraryServiceFactory"/>:
    /// the named value types of the library documents loaded into it are parsed through the parser
    /// services of the factory it was given. It holds the library files imported into it, one per
    /// library and file name, and writes them to a library directory on export.
    /// </summary>
    internal class DocumentLibraryService : IDocumentLibraryService
    {
        private readonly INamedValueTypesParserServiceFactory m_NamedValueTypesParserServiceFactory;
        private readonly List<ILibraryFile> m_Files = new List<ILibraryFile>();

        internal DocumentLibraryService(INamedValueTypesParserServiceFactory namedValueTypesParserServiceFactory)
        {
            m_NamedValueTypesParserServiceFactory = namedValueTypesParserServiceFactory;
        }

        /// <summary>A file of a library and name already held is replaced.</summary>
        public Result Import(ILibraryFile libraryFile)
        {
            if (libraryFile == null)
            {
                throw new ArgumentNullException(nameof(libraryFile));
            }

            int index = m_Files.FindIndex(file => IsSameFile(file, libraryFile));
            if (index < 0)
            {
                m_Files.Add(libraryFile);
            }
            else
            {
                m_Files[index] = libraryFile;
            }
            return Result.CreateEmpty();
        }

        /// <summary>
        /// Nothing is imported when the hash of the directory's files differs from the stored one.
        /// </summary>
        public Result ImportAndValidateConsistency(ILibraryDirectory directory, IHashValidator hashValidator)
        {
            if (directory == null)
            {
                throw new ArgumentNullException(nameof(directory));
            }
            if (hashValidator == null)
            {
                throw new ArgumentNullException(nameof(hashValidator));
            }

            var files = directory.GetAllFiles().ToList();
            if (!hashValidator.IsEqualToStoredHash(ComputeHash(files), files.Count > 0))
            {
                return Result.CreateError("The files of the system library do not match the stored hash.");
            }

            var result = Result.CreateEmpty();
            foreach (var file in files)
            {
                result.Add(Import(file));
            }
            return result;
        }

        /// <summary>
        /// Writes the held files the directory lacks below their library name, then stores the hash
        /// of all held files, which the directory now holds.
        /// </summary>
        public Result Export(ILibraryDirectory directory, IHashStore hashStore)
        {
            if (directory == null)
            {
                throw new ArgumentNullException(nameof(directory));
            }
            if (hashStore == null)
            {
                throw new ArgumentNullException(nameof(hashStore));
            }

            var existingFiles = directory.GetAllFiles().ToList();
            var result = Result.CreateEmpty();
            foreach (var file in m_Files.Where(file => !existingFiles.Any(existing => IsSameFile(existing, file))))
            {
                result.Add(directory.WriteFile(file.Name, new[] { file.LibraryName }, ReadContent(file)));
            }
            if (result.HasErrors)
            {
                return result;
            }

            hashStore.StoreHashValue(ComputeHash(m_Files));
            return result;
        }

        /// <summary>
        /// The elements to be exported are the named value type documents held from outside the
        /// library directory (external); a named value type is named as its document without the
        /// ".nvt" extension. The documents read from the library directory are already in it.
        /// </summary>
        public Result ValidateElementNameAlreadyUsed(ILibraryElementNameCheck nameCheck)
        {
            var result = Result.CreateEmpty();
            foreach (var file in m_Files.Where(file => file.IsExternal && string.Equals(Path.GetExtension(file.Name), ".nvt", StringComparison.OrdinalIgnoreCase)))
            {
                string name = Path.GetFileNameWithoutExtension(file.Name);
                if (nameCheck.LibraryElementExists(name))
                {
                    result.Add(Result.CreateError($"The name '{name}' of the element of library '{file.LibraryName}' is already used."));
                }
            }
            return result;
        }

        /// <summary>
        /// The system library's model is read from the content of the library documents held: each element's versions and
        /// namespace, and its named value type, parsed through the parser services of the factory. That parser, and the
        /// documents' form it reads, are not in the tree (the factory's parser services have no members its callers ask).
        /// </summary>
        public (Result Result, ISystemLibrary SystemLibrary) GetSystemLibrary()
        {
            throw new NotSupportedException("The system library is read from the library documents, whose parser (the elements' versions, namespaces and named value types) is not in the tree.");
        }

        private static bool IsSameFile(ILibraryFile left, ILibraryFile right)
        {
            return string.Equals(left.LibraryName, right.LibraryName, StringComparison.Ordinal)
                && string.Equals(left.Name, right.Name, StringComparison.Ordinal);
        }

        /// <summary>
        /// The text of the file; a byte order mark is dropped, so a file read back from the
        /// directory it was written to gives the same text.
        /// </summary>
        private static string ReadContent(ILibraryFile file)
        {
            using (var reader = new StreamReader(file.GetStream(), Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Null when there are no files. The files count in the order of their library and name, so
        /// the order the directory lists them in does not change the hash.
        /// </summary>
        private static byte[] ComputeHash(IEnumerable<ILibraryFile> files)
        {
            var ordered = files.OrderBy(file => file.LibraryName, StringComparer.Ordinal)
                .ThenBy(file => file.Name, StringComparer.Ordinal)
                .ToList();
            if (ordered.Count == 0)
            {
                return null;
            }

            using (var sha256 = SHA256.Create())
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                foreach (var file in ordered)
                {
                    writer.Write(file.LibraryName ?? string.Empty);
                    writer.Write(file.Name ?? string.Empty);
                    writer.Write(ReadContent(file));
                }
                writer.Flush();
                return sha256.ComputeHash(stream.ToArray());
            }
        }
    }
}
