using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  interface ILCSResourceManagerService
  {
    /// <summary>
    /// Finds the library project that contains the given version guid;
    /// FindLibraryProjectFromTypeGuid does the same for a type guid.
    /// </summary>
    string FindLibraryProjectFromVersionGuid(Guid versionGuid);
    string FindLibraryProjectFromTypeGuid(Guid typeGuid);

    /// <summary>
    /// Provides functionality to prevent loading of library data before all root objects are in place
    /// </summary>
    bool IsLoaded { get; }
  }
}
