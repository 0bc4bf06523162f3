using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface {

  /// <summary>
  /// Extension interface which is called after the blockinterface is updated
  /// </summary>
  [PublicUse]
  public interface IBlockInterfaceUpdateExtension
  {

    /// <summary>
    /// Called if Blockinterface is about to be updated.
    /// </summary>
    bool UpdatingBlockInterface();
    /// <summary>
    /// Called if Blockinterface finished to be updated
    /// </summary>
    void BlockInterfaceUpdated();
  }

}
