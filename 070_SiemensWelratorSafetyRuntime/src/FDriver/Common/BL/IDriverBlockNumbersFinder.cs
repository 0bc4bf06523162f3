using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
    /// <summary>
    /// Block number lookup for driver blocks.
    /// </summary>
    internal interface IDriverBlockNumbersFinder
    {
        /// <summary>
        /// The block class defaults to function block.
        /// </summary>
        int GetNextBlockNumber(IFModule fModule, BlockClass blockType = BlockClass.FUNCTION_BLOCK);

        /// <summary>
        /// Determines if the block number lies in the system range.
        /// Block numbers in the system range must only be assigned by the system.
        /// </summary>
        /// <param name="blockNumber">A block number.</param>
        /// <returns>True if the block number lies in the system range, otherwise false.</returns>
        bool IsInSystemFbRange(int blockNumber);
    }
}
