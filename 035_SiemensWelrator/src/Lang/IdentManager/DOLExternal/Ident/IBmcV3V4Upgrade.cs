using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// This is an interface to rename a field access. May be static or FB local.
    /// You should use IUpgrader instead!!
    /// </summary>
    [PublicUse]
    public interface IBmcV3V4Upgrade
    {
        /// <summary>
        /// Renames IBlockInterfaceMemberAccess ident with static or local static scope.
        /// </summary>
        /// <param name="scope">scope of the block interface access</param>
        /// <param name="baseName">name of the blockinterface access</param>
        /// <param name="matchingStructures">dictionary with:
        /// key = Old AccessPath (uint[] accessPath + string[] stringPath)
        /// value = New AccessPath (uint[] accessPath + string[] stringPath)
        /// </param>
        /// <returns></returns>
        bool RenameAccesses(OperandScope scope, string baseName, IDictionary<AccessPath, AccessPath> matchingStructures);
    }
}
