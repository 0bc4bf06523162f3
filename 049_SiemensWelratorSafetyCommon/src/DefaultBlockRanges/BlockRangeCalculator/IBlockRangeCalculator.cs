/*
 * Contract for producing a block range without any input arguments.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator
{
    internal interface IBlockRangeCalculator
    {
        BlockRange Calculate();
    }
}
