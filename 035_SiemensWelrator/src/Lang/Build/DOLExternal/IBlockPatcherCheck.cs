using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// allows to check if the block interface can get patched.
    /// </summary>
    [PublicUse]
    public interface IBlockPatcherCheck
    {
        /// <summary>
        /// Try to adapt the block interface.
        /// </summary>
        /// <param name="block">The block to check and to patch.</param>
        /// <returns>true if the Compiler should try to patch and recompile the block, false if the block should be recompiled instead</returns>
        bool TryAdaptInterface(IBlock block);
    }
}
