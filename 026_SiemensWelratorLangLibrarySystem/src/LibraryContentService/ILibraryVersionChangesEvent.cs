using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// <summary>
  /// Event interface for library version changed events.
  /// </summary>
  internal interface ILibraryVersionChangesEvent
  {
    /// <summary>
    /// Raised whenever LCS is changed, i.e. new  system library versions are loaded.
    /// </summary>
    event EventHandler<LibraryVersionChangesEventArgs> LibraryVersionChangesEvent;
  }
}
