/*
 * Adapts a block service to IBlockLookup by casting it to IBlockLookupLegacy and forwarding
 * lookups by name and by address. A lookup by address returns a block only when exactly one
 * candidate comes back.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class BlockServiceBasedBlockLookup : IBlockLookup
    {
        #region memvars
        private readonly PlcLanguages.BlockLogic.IBlockService m_BlockService;
        #endregion

        #region construction and destruction
        public BlockServiceBasedBlockLookup(PlcLanguages.BlockLogic.IBlockService blockService)
        {
            if (blockService == null)
            {
                throw new ArgumentNullException("blockService");
            }

            m_BlockService = blockService;
        }
        #endregion

        #region IBlockLookup members
        /// <summary>
        /// The cast fails with InvalidCastException if the injected service does not also implement
        /// IBlockLookupLegacy.
        /// </summary>
        ICoreObject IBlockLookup.FindBlockByName(ICoreObject controllerTarget, BlockClass type, string name) => ((PlcLanguages.BlockLogic.IBlockLookupLegacy)m_BlockService).FindBlockByName(controllerTarget, type, name);

        ICoreObject IBlockLookup.FindBlockByAddress(ICoreObject controllerTarget, BlockClass type, int number)
        {
            var result = ((PlcLanguages.BlockLogic.IBlockLookupLegacy)m_BlockService).FindBlockByAddress(controllerTarget, type, number);
            // A null result, an empty array or several matches all count as not found, so callers
            // never receive an arbitrary pick. For example, two blocks that both answer to number
            // 5 give null.
            if ((result == null) || (result.Length != 1))
            {
                return null;
            }
            return result[0];
        }
        #endregion
    }
}
