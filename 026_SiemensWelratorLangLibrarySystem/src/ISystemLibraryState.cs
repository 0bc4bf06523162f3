using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  /// <summary>
  /// interface to find out state of the system library
  /// </summary>
  public interface ISystemLibraryState
  {
    /// <summary>
    /// provides system library if it has been loaded without exception
    /// </summary>
    ISystemLibrary SystemLibrary{ get; set; }
    /// <summary>
    /// provides exception if loading had un-expected exception
    /// </summary>
    Exception Exception{ get; set; }
    /// <summary>
    /// indicates whether loading of the system library has been started
    /// </summary>
    bool LoadingStarted{ get; set; }
    /// <summary>
    /// sync object for loading
    /// </summary>
    object SyncLock{ get; }
  }
}
