/*
 * Immutable pair of short bounds tagged with the range type they belong to. The constructor does
 * not check the bounds; FailsafeBSignatureCalculator rejects a lower bound below 1 or one not
 * below the upper bound.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal class FailsafeBSignatureRange : IFailsafeBSignatureRange
    {
        public FailsafeBSignatureRange(short lowerBoundInclude, short upperBoundInclude,
            FailsafeBSignatureRangeType failsafeBSignatureRangeType)
        {
            LowerBoundIncluded = lowerBoundInclude;
            UpperBoundIncluded = upperBoundInclude;
            FailsafeBSignatureRangeType = failsafeBSignatureRangeType;
        }

        public FailsafeBSignatureRangeType FailsafeBSignatureRangeType { get; }

        public short LowerBoundIncluded { get; }

        public short UpperBoundIncluded { get; }
    }
}
