/*
 * Adapts the static BlockPatcher to IBlockPatcher and IBlockPatcherCheck by forwarding each call.
 * The explicit TryAdaptInterface hands the deferred post-patch action back to the caller. The
 * public overload, which has no make context, passes null and runs that action at once.
 */
namespace Siemens.Welrator.Lang.Make.DOL
{
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;

    sealed class BlockPatcherDLC : DlcBase, IBlockPatcher, IBlockPatcherCheck
    {
        bool IBlockPatcher.PatchBlock(IBlock block, IMakeContext makeContext, ref IList<IdentCheckResult> identsToCheck)
        {
            return Siemens.Welrator.Lang.Make.DOL.BlockPatcher.PatchBlock(block, makeContext, ref identsToCheck);
        }

        Func<bool> IBlockPatcher.TryAdaptInterface(IBlock block, IMakeContext makeContext)
        {
            return Siemens.Welrator.Lang.Make.DOL.BlockPatcher.TryAdaptInterface(block, makeContext);
        }

        public bool TryAdaptInterface(IBlock block)
        {
            // A null action means there is nothing left to run, which counts as success; otherwise
            // the action's result is returned.
            var postPatch = Siemens.Welrator.Lang.Make.DOL.BlockPatcher.TryAdaptInterface(block, null);
            if (postPatch == null)
            {
                return true;
            }

            return postPatch();
        }
    }
}
