using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface {

  /// <summary>
  /// Extension point before synchronization of a datablock is started.
  /// </summary>
  [PublicUse]
  public interface IDatablockSyncExtension
  {
    /// <summary>
    /// Informs a datablock that synchronization of the online copy to the offline copy is about to start.
    /// This is a good point for upgrading time stamps and other status information.
    /// 
    /// Attention: This will not be called for internals that are doing sync accidentally!
    /// Use @see EventPopResumeFocusRequired for that.
    /// </summary>
    /// <param name="datablock">The datablock to be synced.</param>
    void Synchronize(ICoreObject datablock);

  }

}
