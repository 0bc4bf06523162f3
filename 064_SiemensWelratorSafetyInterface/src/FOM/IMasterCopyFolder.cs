using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Interface for the IMasterCopyFolders in safety program
  /// A IMasterCopyFolder can contain MasterCopyData
  /// <b>NOTE: Do not implement this interface in code outside the failsafe NET API</b>
  /// </summary>
  public interface IMasterCopyFolder : IFolder
  {
    /// <summary>
    /// Return only masterCopy data in the masterCopyFolder
    /// </summary>
    IEnumerable<IFObject> MasterCopyData { get; }
  }
}
