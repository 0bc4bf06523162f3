/*
 * Immutable pair of a block class and a 16-bit block number, both fixed at construction. No value
 * is checked, so any BlockClass and any number from 0 to 65535 is accepted.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Stores the block number and the block type
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("BlockType = {BlockType}, Number = {BlockNumber}")]
    internal sealed class BlockInfo
    {
        public BlockClass BlockType { get; }

        public ushort BlockNumber { get; }

        public BlockInfo(BlockClass blockType, ushort blockNumber)
        {
            this.BlockType = blockType;
            this.BlockNumber = blockNumber;
        }
    }
}
