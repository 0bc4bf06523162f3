/*
 * Exposes a file's name, extension, full path, directory, existence and a read stream by
 * delegating each member to a System.IO.FileInfo built from the given path.
 */
using System.IO;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    internal class FileInfoWrapper : IFileInfoWrapper
    {
        private readonly FileInfo m_FileInfo;

        public FileInfoWrapper(string path)
        {
            m_FileInfo = new FileInfo(path);
        }

        public string Name => m_FileInfo.Name;

        public string Extension => m_FileInfo.Extension;

        public string FullName => m_FileInfo.FullName;

        public string DirectoryName => m_FileInfo.DirectoryName;

        public bool Exists => m_FileInfo.Exists;

        /// <summary>
        /// Each call opens a new read-only stream that the caller must dispose.
        /// </summary>
        public Stream OpenRead() => m_FileInfo.OpenRead();
    }
}
