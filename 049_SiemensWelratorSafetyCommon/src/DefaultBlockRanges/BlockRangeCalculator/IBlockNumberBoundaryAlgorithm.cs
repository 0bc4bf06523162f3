/*
 * Strategy contract that reduces a complete block range to one integer.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator
{
    public interface IBlockNumberBoundaryAlgorithm
    {
        int Calculate(BlockRange completeRange);
    }
}
