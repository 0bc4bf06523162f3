using System.IO;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// A file of a library directory: its library, name and extension, and its content as a stream.
    /// </summary>
    public interface ILibraryFile
    {
        string LibraryName { get; }
        string Name { get; }
        string Extension { get; }
        bool IsExternal { get; set; }
        Stream GetStream();
    }
}
