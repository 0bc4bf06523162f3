using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// A service class to find a free block number
    /// </summary>
    public interface IBlockNumbersFinder
    {
        /// <summary>
        /// Gets an unused block number
        /// </summary>
        /// <param name="blockType">the type of the block, which should be put into place</param>
        /// <param name="proposedNumber">the preferred block number (System assignment with 'proposedNumber'=-1)</param>
        /// <returns>the unused block number if one was found, otherwise -1</returns>
        int GetNextFreeBlockNumber(BlockClass blockType, int proposedNumber);

        /// <summary>
        /// Gets an unused block number for a system block
        /// </summary>
        /// <param name="blockType">the type of the system block, which should be put into place</param>
        /// <param name="name">the name of the system block, which should be put into place</param>
        /// <returns>the unused block number if one was found, otherwise -1</returns>
        int GetNextFreeSystemBlockNumber(BlockClass blockType, string name);

        /// <summary>
        /// Get a block number that matches the criteria before the proposed/preferred block number.
        /// </summary>
        /// <param name="blockType">the type of the block, which should be put into place</param>
        /// <param name="proposedNumber">the proposed/preferred block number.</param>
        /// <returns></returns>
        int GetPreviousFreeBlockNumber(BlockClass blockType, int proposedNumber);

        /// <summary>
        /// Gets a free block number that matches the given criteria.
        /// Beginning with the proposed/preferred block number it seaches up and down the ranges. 
        /// </summary>
        /// <param name="blockType">the type of the block, which should be finden</param>
        /// <param name="proposedNumber">the proposed/preferred block number.</param>
        /// <param name="numberRanges">the known number ranges.</param>
        /// <returns>A free block number or -1 if there is no. One is take the best fit from both sides.</returns>
        int FindFree(BlockClass blockType, int proposedNumber, IEnumerable<BlockRange> numberRanges);

        /// <summary>
        /// checks if the upcoming block number fits with the given number range
        /// </summary>
        /// <param name="blockType">fB, fC or db</param>
        /// <param name="blockNumber">the proposed block number</param>
        /// <returns><c>true</c> if the check is successfull, otherwise <c>false</c></returns>
        bool StandardCheck(BlockClass blockType, int blockNumber);

        /// <summary>
        /// Checks a block number only against the given safety number ranges, unlike StandardCheck,
        /// which checks against the block type.
        /// </summary>
        bool SafetyCheck(int blockNumber, IEnumerable<BlockRange> numberRanges);

        /// <summary>
        /// On false, blockNumber holds no found system block and must not be used.
        /// </summary>
        bool TryFindSystemBlock(BlockClass blockType, out int blockNumber);

        /// <summary>
        /// Like GetNextFreeSystemBlockNumber, but chosen by block type only, without a name.
        /// </summary>
        int FindNextFreeSystemBlockNumer(BlockClass blockType);
    }
}
