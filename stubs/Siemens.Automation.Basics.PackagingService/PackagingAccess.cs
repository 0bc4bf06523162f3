// Stands in for the host framework's packaging access. Here a package (.mpk) is a zip archive: its
// files are the archive's entries, named by their path inside it; a package opened by path may also be a folder.
using System.IO;
using System.IO.Compression;
using System.Linq;
using Siemens.Automation.Basics.IO;

namespace Siemens.Automation.Basics.PackagingService
{
    public static class PackagingAccess
    {
        /// <summary>Opens the package held in <paramref name="stream"/>; the stream stays open for the caller.</summary>
        public static IPackagingService Open(Stream stream)
        {
            return new ZipPackage(new ZipArchive(stream, ZipArchiveMode.Read, true));
        }

        /// <summary>
        /// Opens the package at <paramref name="path"/>: a folder (its files, named by their path inside it) or an
        /// archive file; null where there is neither.
        /// </summary>
        public static IPackagingService Open(string path)
        {
            if (Directory.Exists(path))
            {
                return new FolderPackage(path);
            }
            return File.Exists(path) ? new ZipPackage(new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read, false)) : null;
        }

        sealed class FolderPackage : IPackagingService
        {
            readonly string m_Folder;

            public FolderPackage(string folder)
            {
                m_Folder = Path.GetFullPath(folder);
            }

            public string[] GetFiles()
            {
                return Directory.GetFiles(m_Folder, "*", SearchOption.AllDirectories)
                    .Select(f => f.Substring(m_Folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
                    .ToArray();
            }

            public PlatformStream OpenStream(string file)
            {
                return new PlatformStream(File.OpenRead(Path.Combine(m_Folder, file)));
            }

            public void Dispose()
            {
            }
        }

        sealed class ZipPackage : IPackagingService
        {
            readonly ZipArchive m_Archive;

            public ZipPackage(ZipArchive archive)
            {
                m_Archive = archive;
            }

            public string[] GetFiles()
            {
                return m_Archive.Entries.Where(e => e.Name.Length > 0).Select(e => e.FullName).ToArray();
            }

            public PlatformStream OpenStream(string file)
            {
                ZipArchiveEntry entry = m_Archive.GetEntry(file) ?? throw new FileNotFoundException("no such file in the package", file);
                return new PlatformStream(entry.Open());
            }

            public void Dispose()
            {
                m_Archive.Dispose();
            }
        }
    }
}
