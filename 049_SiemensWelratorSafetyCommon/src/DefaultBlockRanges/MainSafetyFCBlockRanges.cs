/*
 * Maps the MainSafetyFC entry of an input and an output range repository onto the common
 * block-type range shape. The input range is only read, and the output range is both read and set
 * through.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal class MainSafetyFCBlockRanges : BlockTypeRangesBase
    {
        public MainSafetyFCBlockRanges(IBlockRangeRepository inputRangeRepository, IBlockRangeRepository outputRangeRepository)
            : base(inputRangeRepository, outputRangeRepository)
        {
        }

        public override BlockRange InputBlockRange => InputRangeRepository.MainSafetyFC;

        public override BlockRange OutputBlockRange
        {
            get => OutputRangeRepository.MainSafetyFC;
            // The assigned range lands in the output repository and does not touch the input
            // repository.
            set => OutputRangeRepository.MainSafetyFC = value;
        }

        public override RangeType Type => RangeType.MainSafetyFC;
    }
}
