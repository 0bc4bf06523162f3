// Stands in for the host framework's packaging access. Here a package (.mpk) is a zip archive: its
// files are the archive's entries, named by their path inside it.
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
