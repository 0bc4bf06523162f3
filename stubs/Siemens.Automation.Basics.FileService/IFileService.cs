// Stand-in for the host framework: Siemens.Automation.Basics.FileService interface IFileService, the file service's
// access to files and folders; a path given as a string is relative to the installation folder.
using System.Collections.Generic;
using System.IO;

namespace Siemens.Automation.Basics.FileService
{
    public interface IFileService
    {
        bool FileExists(string relativePath);

        Stream OpenFile(string relativePath);

        bool ExistsDirectory(FilePath directory);

        /// <summary>The files of the folder whose names match the pattern, sorted by name.</summary>
        IEnumerable<FilePath> GetFiles(FilePath directory, string searchPattern);

        /// <summary>Opens the file for reading.</summary>
        Stream ReadFile(FilePath file);
    }
}
