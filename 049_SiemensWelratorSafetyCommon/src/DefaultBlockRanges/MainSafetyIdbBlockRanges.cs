/*
 * Maps the MainSafetyIdb entry of an input and an output range repository onto the common
 * block-type range shape. The input range is read-only, and the output range delegates both get
 * and set to the output repository.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal class MainSafetyIdbBlockRanges : BlockTypeRangesBase
    {
        public MainSafetyIdbBlockRanges(IBlockRangeRepository inputRangeRepository, IBlockRangeRepository outputRangeRepository)
            : base(inputRangeRepository, outputRangeRepository)
        {
        }

        public override BlockRange InputBlockRange => InputRangeRepository.MainSafetyIdb;

        public override BlockRange OutputBlockRange
        {
            get => OutputRangeRepository.MainSafetyIdb;
            set => OutputRangeRepository.MainSafetyIdb = value;
        }

        /// <summary>
        /// The enum member is spelled MainSafetyIDB, which differs in case from the repository
        /// property MainSafetyIdb.
        /// </summary>
        public override RangeType Type => RangeType.MainSafetyIDB;
    }
}
