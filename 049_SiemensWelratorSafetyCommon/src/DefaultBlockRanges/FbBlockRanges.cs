/*
 * Maps the FunctionBlocks entry of an input and an output range repository onto the common
 * block-type range shape. Only the output range can be assigned, and it holds no state of its own.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal class FbBlockRanges : BlockTypeRangesBase
    {
        public FbBlockRanges(IBlockRangeRepository inputRangeRepository, IBlockRangeRepository outputRangeRepository)
            : base(inputRangeRepository, outputRangeRepository)
        {
        }

        public override BlockRange InputBlockRange => InputRangeRepository.FunctionBlocks;

        public override BlockRange OutputBlockRange
        {
            get => OutputRangeRepository.FunctionBlocks;
            // Assignment goes straight to the output repository, so the input repository is left
            // unchanged.
            set => OutputRangeRepository.FunctionBlocks = value;
        }

        public override RangeType Type => RangeType.Fb;
    }
}
