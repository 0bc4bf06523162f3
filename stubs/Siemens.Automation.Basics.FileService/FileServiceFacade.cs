// Stand-in for the host framework: Siemens.Automation.Basics.FileService class FileServiceFacade, which hands out the file
// service; here it works on the folders of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Automation.Basics.FileService
{
    public static class FileServiceFacade
    {
        public static IFileService FileService { get; } = new LocalFileService();

        private sealed class LocalFileService : IFileService
        {
            private static string ToFullPath(string relativePath)
            {
                if (relativePath == null)
                {
                    throw new ArgumentNullException(nameof(relativePath));
                }
                return FilePath.CreateFilePath(FileServiceStrategy.Installation, relativePath).FullPath;
            }

            public bool FileExists(string relativePath) => File.Exists(ToFullPath(relativePath));

            public Stream OpenFile(string relativePath) => File.OpenRead(ToFullPath(relativePath));

            public bool ExistsDirectory(FilePath directory) => Directory.Exists(directory.FullPath);

            public Stream ReadFile(FilePath file) => File.OpenRead(file.FullPath);

            public IEnumerable<FilePath> GetFiles(FilePath directory, string searchPattern)
            {
                string folder = directory.FullPath;
                string relativeFolder = directory.RelativePath.TrimEnd('\\', '/');
                return Directory.GetFiles(folder, searchPattern)
                    .OrderBy(file => file, StringComparer.OrdinalIgnoreCase)
                    .Select(file => FilePath.CreateFilePath(directory.Strategy, relativeFolder + "\\" + Path.GetFileName(file)))
                    .ToList();
            }
        }
    }
}
