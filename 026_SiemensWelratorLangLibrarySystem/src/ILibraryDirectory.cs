using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// A directory of library files that the library service reads from and writes to.
    /// </summary>
    public interface ILibraryDirectory
    {
        Result WriteFile(string name, IReadOnlyList<string> relativePath, string content);
        IEnumerable<ILibraryFile> GetAllFiles();
    }
}
