using System.IO;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  /// <summary>
  /// FS abstract wrapper for File.Info class
  /// </summary>
  public interface IFileInfoWrapper
  {
    /// <summary>
    /// Name of the file.
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Extension of the file.
    /// </summary>
    string Extension { get; }
    /// <summary>
    /// Full name of the file with path.
    /// </summary>
    string FullName { get; }
    /// <summary>
    /// Path to the directory where the file is located.
    /// </summary>
    string DirectoryName { get; }
    /// <summary>
    /// True if the file exist on the file system.
    /// </summary>
    bool Exists { get; }

    /// <summary>
    /// Open a read-only stream to the file content.
    /// </summary>
    Stream OpenRead();
  }
}
