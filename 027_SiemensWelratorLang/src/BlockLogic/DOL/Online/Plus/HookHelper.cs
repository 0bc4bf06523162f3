using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Finds the online extension hook of a block for the OMS+ load transformators.
    /// </summary>
    internal static class HookHelper
    {
        /// <summary>
        /// Gets the online extension hook the compiler description names for the block of the given
        /// object, and that block. An object that is no block gives no block and no hook.
        /// </summary>
        internal static IIECPLOnlineExtensionHook GetIECPLOnlineExtensionHook(ICoreObject coreObject, out IBlock block)
        {
            block = coreObject == null ? null : coreObject.GetIECPLObject() as IBlock;
            if (block == null)
            {
                return null;
            }
            return coreObject.GetCommonService<ICompilerDescriptionService>().GetOnlineExtensionHook(block);
        }
    }
}
