/*
 * Extends ISignatureCalculator with cached functional signatures: useCachingIfPossible defaults to
 * true, PreSetCachedSignature supplies a cached value and ResetCachedSignature drops it.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    internal interface ICachingSignatureCalculator : ISignatureCalculator
    {
        IFunctionalSignatures CalculateFunctionalSignatures(IFObject fObject, bool useCachingIfPossible = true);
        void PreSetCachedSignature(IFunctionalSignatures overallIntegratedSignatures);
        void ResetCachedSignature();
    }
}
