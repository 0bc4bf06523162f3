using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Make;

/// <summary>
/// Patches a block.
/// </summary>
public interface IBlockPatcher
{
    /// <summary>
    /// Patches the given block.
    /// </summary>
    /// <param name="block">Block to patch.</param>
    /// <param name="makeContext"></param>
    /// <param name="identsToCheck">List of idents that were used and need to be checked. Can be <c>null</c>.</param>
    /// <returns>True if everything worked, otherwise false.</returns>
    bool PatchBlock(IBlock block, IMakeContext makeContext, ref IList<IdentCheckResult> identsToCheck);

    /// <summary>
    /// Tries to adapt the block interface. 
    /// First step of adaption is to check whether the interface changed (=InterfaceConsistency).
    /// If it changed, all versions and all copies of the changed block need to be found.
    /// Then their interfaces are changed if possible (=InterfaceFeasibility). If that is the case then adaption is done.
    /// </summary>
    /// <param name="block">Block name.</param>
    /// <param name="makeContext"></param>
    /// <returns>Saves the state of AdaptInterface.</returns>
    System.Func<bool> TryAdaptInterface(IBlock block, IMakeContext makeContext);
}
