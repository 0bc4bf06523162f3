/*
 * Maps the Functions entry of an input and an output range repository onto the common block-type
 * range shape. It reads the input range and reads or writes the output range, keeping no copy of
 * either.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal class FcBlockRanges : BlockTypeRangesBase
    {
        public FcBlockRanges(IBlockRangeRepository inputRangeRepository, IBlockRangeRepository outputRangeRepository)
            : base(inputRangeRepository, outputRangeRepository)
        {
        }

        public override BlockRange InputBlockRange => InputRangeRepository.Functions;

        public override BlockRange OutputBlockRange
        {
            get => OutputRangeRepository.Functions;
            // Writes only the output repository's Functions entry; InputBlockRange keeps returning
            // the input repository's value.
            set => OutputRangeRepository.Functions = value;
        }

        public override RangeType Type => RangeType.Fc;
    }
}
