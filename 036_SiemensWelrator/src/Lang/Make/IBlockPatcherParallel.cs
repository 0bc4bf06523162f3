using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
namespace Siemens.Welrator.Lang.Make;

/// <summary>
/// This interface performs patching of a block in make purposes.
/// </summary>
public interface IBlockPatcherParallel
{
    /// <summary>
    /// This method patches the given block.
    /// </summary>
    /// <param name="block"><see cref="IBlock">Block</see> to patch.</param>
    /// <param name="identsToCheck">List of idents that will be checked by identmanager.</param>
    /// <param name="rebuildAll">Specifies whether compile all was called.</param>
    /// <returns>Indicates whether the procedure was successful.</returns>
    bool PatchBlock(IBlock block, ref IList<IdentCheckResult> identsToCheck, bool rebuildAll);
}
