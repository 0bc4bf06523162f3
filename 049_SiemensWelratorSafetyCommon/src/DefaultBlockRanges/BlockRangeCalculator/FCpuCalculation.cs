/*
 * Builds a block number range by passing the same input range of one block type to a lower-bound
 * algorithm and an upper-bound algorithm, then pairing their two results.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator
{
    internal class FCpuCalculation : BlockRangeCalculatorBase
    {
        public FCpuCalculation(IBlockNumberBoundaryAlgorithm lowerBoundAlgorithm, IBlockNumberBoundaryAlgorithm upperBoundAlgorithm, IBlockTypeRanges blockTypeRanges)
            : base(lowerBoundAlgorithm, upperBoundAlgorithm, blockTypeRanges)
        {
        }

        public override BlockRange Calculate()
        {
            // Both bounds are computed from InputBlockRange, and the output range is neither read
            // nor written here.
            return new BlockRange(LowerBoundAlgorithm.Calculate(BlockTypeRanges.InputBlockRange), UpperBoundAlgorithm.Calculate(BlockTypeRanges.InputBlockRange));
        }
    }
}
