using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters
{
  using System.Collections.Generic;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Online.DomainModel;

  /// <summary>
  /// Factory interface for all type of block adapters. 
  /// </summary>
  internal interface IBlockFactory
  {
    /// <summary>
    /// Creates an offline block adapter for the given block model object.
    /// </summary>
    /// <param name="coreObject">The underlying block model object.</param>
    /// <returns>The block adapter.</returns>
    ISoftwareBlock CreateOfflineBlock(ICoreObject coreObject);

    /// <summary>
    /// Creates an online block adapter for the given block model object.
    /// </summary>
    /// <param name="coreObject">The underlying block model object.</param>
    /// <returns>The block adapter.</returns>
    ISoftwareBlock CreateOnlineBlock(ICoreObject coreObject);

    /// <summary>
    /// Creates online block adapters for the given core objects.
    /// </summary>
    /// <param name="coreObjects">The core objects for which adapters shall be created.</param>
    /// <returns>The created online block adapters.</returns>
    IReadOnlyCollection<ISoftwareBlock> CreateOnlineBlocks(IReadOnlyCollection<ICoreObject> coreObjects);
  }
}
