/*
 * Registers signature parts under a signature type or under an identity type (functional or
 * system).
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;


namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IFSignatureContentDefinable
    {
        void AddSignaturePart(FSignatureType sigType, IFSignaturePart part);

        void AddIdentityPart(IdentityType identityType, IFSignaturePart part);
    }
}
