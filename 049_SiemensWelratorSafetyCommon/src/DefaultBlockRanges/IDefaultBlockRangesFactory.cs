/*
 * Factory contract returning the block type ranges for a given F-CPU and range type.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal interface IDefaultBlockRangesFactory
    {
        IBlockTypeRanges GetBlockTypeRanges(IFCpu fCpu, RangeType type);
    }
}
