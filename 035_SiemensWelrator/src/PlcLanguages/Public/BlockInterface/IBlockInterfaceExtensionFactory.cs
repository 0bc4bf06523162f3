using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface {
  /// <summary>
  /// The interface for BlockInterfaceExtensionFactories.
  ///
  /// Block languages are encouraged to implement this interface in terms of a
  /// _BlockInterfaceExtensionFactory.
  /// </summary>
  [PublicUse]
  public interface IBlockInterfaceExtensionFactory
  {

    /// <summary>
    /// Instantiate a property extension factory for a block.
    /// </summary>
    /// <param name="block">The block to instantiate on.</param>
    /// <returns>The property extensions for that block.</returns>
    BlockInterfaceExtensions GetExtensions(ICoreObject block);

  }

}
