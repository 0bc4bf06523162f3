/*
 * A public template that yields short random values, reports IsEmpty, and exposes its B signature
 * range.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    public interface IFailsafeRandomTemplate
    {
        short GetRandomValue();

        bool IsEmpty { get; }

        IFailsafeBSignatureRange FailsafeBSignatureRange { get; }
    }
}
