/*
 * Decides whether a block may be used by structure provider clients.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.Utilities
{
    /// <summary>
    /// Contains methods for structure provider clients.
    /// </summary>
    static public class StructureProviderUtilities
    {
        public static bool TheBlockMayBeUsedByStructureProviderClients(IIECPLObject block)
        {
            // A null block is not usable.
            if (block == null)
                return false;

            // Only FB, FC, TYPE and GlobalDB blocks qualify; any other block class gives false.
            BlockClass blocktype = block.Blocktype;
            return blocktype == BlockClass.FB ||
                   blocktype == BlockClass.FC ||
                   blocktype == BlockClass.TYPE ||
                   blocktype == BlockClass.GlobalDB;
        }
    }
}
