/*
 * Factory contract building a range calculator from given block type ranges and a range type.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator
{
    internal interface IBlockRangeCalculatorFactory
    {
        IBlockRangeCalculator CreateCalculator(IBlockTypeRanges blockTypeRanges, RangeType type);
    }
}
