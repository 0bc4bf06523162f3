/*
 * Maps the MainSafetyFB entry of an input and an output range repository onto the common
 * block-type range shape. The input range is read-only, and the output range passes reads and
 * writes through.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal class MainSafetyFBBlockRanges : BlockTypeRangesBase
    {
        public MainSafetyFBBlockRanges(IBlockRangeRepository inputRangeRepository, IBlockRangeRepository outputRangeRepository)
            : base(inputRangeRepository, outputRangeRepository)
        {
        }

        public override BlockRange InputBlockRange => InputRangeRepository.MainSafetyFB;

        public override BlockRange OutputBlockRange
        {
            get => OutputRangeRepository.MainSafetyFB;
            // Nothing is stored in this class, so every later get reads back from the output
            // repository.
            set => OutputRangeRepository.MainSafetyFB = value;
        }

        public override RangeType Type => RangeType.MainSafetyFB;
    }
}
