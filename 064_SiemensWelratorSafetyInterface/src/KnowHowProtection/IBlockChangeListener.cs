using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHowProtection
{
  /// <summary>
  /// Internal contract that tracks plain source blocks so their know-how protection data can be
  /// refreshed when they change.
  /// </summary>
  internal interface IBlockChangeListener
  {
    /// <summary>
    /// Register a block for listening to the DirtyState. If a block which is registered gets distributed, the serviceContainer.BlockChangedService.SetBlockDirty(block);
    /// can be used to mark that block as error.
    /// </summary>
    /// <param name="plainSourceBlock">The block to be listend on</param>
    void Register(IFPlainSourceBlock plainSourceBlock);

    /// <summary>
    /// Unregister a block from listening to the DirtyState. This will be mainly used be the SPLCompiler, but can be used by anybody. 
    /// </summary>
    /// <param name="plainSourceBlock">The block to be unlistened</param>
    void UnRegister(IFPlainSourceBlock plainSourceBlock);

    /// <summary>
    /// For debug only
    /// </summary>
    IEnumerable<ICodeBlock> RegisteredBlocks { get; }

    /// <summary>
    /// Sets the service that will be called in case of block changes.
    /// Needed for changes of FOBs referencing blocks etc.
    /// </summary>
    IUserKnowHowProtectionStorageService Service { get; set; }
  }

}
