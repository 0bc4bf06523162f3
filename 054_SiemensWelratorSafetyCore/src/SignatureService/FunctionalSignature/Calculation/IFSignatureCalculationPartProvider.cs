/*
 * Hands out an element's signature parts: impact and list parts, one part per signature type, and
 * identity parts queried through HasIdentityPart.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IFSignatureCalculationPartProvider
    {
        IFSignaturePart GetImpactSignaturePart();

        IFSignaturePart GetListSignaturePart();

        IFSignaturePart GetFSignaturePart(FSignatureType sigType);

        IFSignaturePart GetIdentityPart(IdentityType identityType);

        bool HasIdentityPart(IdentityType identityType);
    }
}
