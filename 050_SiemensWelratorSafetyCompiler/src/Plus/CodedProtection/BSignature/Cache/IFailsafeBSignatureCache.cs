/*
 * Gets the random template for a given failsafe B signature range type.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    internal interface IFailsafeBSignatureCache
    {
        IFailsafeRandomTemplate GetRandomTemplate(FailsafeBSignatureRangeType failsafeBSignatureRangeType);
    }
}
