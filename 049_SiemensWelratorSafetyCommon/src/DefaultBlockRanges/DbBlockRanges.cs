/*
 * Exposes the data-block entry of two range repositories as one block-type view: the input side is
 * read-only, while the output side reads and writes through to the output repository.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal class DbBlockRanges : BlockTypeRangesBase
    {
        public DbBlockRanges(IBlockRangeRepository inputRangeRepository, IBlockRangeRepository outputRangeRepository)
            : base(inputRangeRepository, outputRangeRepository)
        {
        }

        public override BlockRange InputBlockRange => InputRangeRepository.DataBlocks;

        public override BlockRange OutputBlockRange
        {
            get => OutputRangeRepository.DataBlocks;
            // The value is stored in the output repository itself and not in this class, so later
            // reads return whatever that repository holds.
            set => OutputRangeRepository.DataBlocks = value;
        }

        public override RangeType Type => RangeType.Db;
    }
}
