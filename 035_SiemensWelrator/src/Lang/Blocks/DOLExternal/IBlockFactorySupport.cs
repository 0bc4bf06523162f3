using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Methods to support block creation.
    /// </summary>
    [PublicUse]
    public interface IBlockFactorySupport
    {
        /// <summary>
        /// Gets a unique block name for an object in specific unit.
        /// </summary>
        /// <param name="proposedName">The proposed name which should be used.</param>
        /// <param name="mergeWithTRefOfBlockType">Block type, which should be used for checking uniqueness of the name.</param>
        /// <param name="swUnit">Target unit of this block</param>
        /// <returns>The unique block name.</returns>
        string GetUniqueName(string proposedName, BlockClass mergeWithTRefOfBlockType = 0, ISwUnit swUnit = null);

        /// <summary>
        /// Gets the next free block number of a given type and a given unit.
        /// </summary>
        /// <param name="blockType">The type of the block.</param>
        /// <param name="fromNumber">First block number which should be checked.</param>
        /// <param name="obSubType"> Organicational block command, required if fetching numbers for "OB"</param>
        /// <returns>The unused number.</returns>
        int GetNextFreeBlockNumber(BlockClass blockType, int fromNumber, string obSubType = null);

        /// <summary>
        /// Gets the previous free block number of a given type and a given unit.
        /// </summary>
        /// <param name="blockType">The type of the block.</param>
        /// <param name="fromNumber">First block number which should be checked.</param>
        /// <param name="obSubType"> Organicational block command, required if fetching numbers for "OB"</param>
        /// <returns>The unused number.</returns>
        int GetPreviousFreeBlockNumber(BlockClass blockType, int fromNumber, string obSubType = null);
    }
}
