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
        /// Opens the package at the path (a relative one is taken under the platform's root, '\\' as the separator): a
        /// package file, or a folder whose files are the package's; a path that holds neither gives an empty package.
        /// </summary>
        public static IPackagingService Open(string path)
        {
            string fullPath = path.Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar);
            if (!Path.IsPathRooted(fullPath))
            {
                fullPath = Path.Combine(PlatformEnvironment.RootDirectory, fullPath);
            }
            if (File.Exists(fullPath))
            {
                return new ZipPackage(new ZipArchive(File.OpenRead(fullPath), ZipArchiveMode.Read, false));
            }
            return new FolderPackage(fullPath);
        }

        static string[] Matching(string[] files, string searchPattern)
        {
            var pattern = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(searchPattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return files.Where(f => pattern.IsMatch(Path.GetFileName(f))).ToArray();
        }

        sealed class FolderPackage : IPackagingService
        {
            readonly string m_Folder;

            public FolderPackage(string folder)
            {
                m_Folder = folder;
            }

            public string[] GetFiles()
            {
                return Directory.Exists(m_Folder)
                    ? Directory.GetFiles(m_Folder, "*", SearchOption.AllDirectories)
                        .Select(f => f.Substring(m_Folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
                        .ToArray()
                    : new string[0];
            }

            public string[] GetFiles(string searchPattern)
            {
                return Matching(GetFiles(), searchPattern);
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

            public string[] GetFiles(string searchPattern)
            {
                return Matching(GetFiles(), searchPattern);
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
