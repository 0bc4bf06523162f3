/*
 * Contract for attaching a signature part to an element, keyed by the signature type it belongs
 * to.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignatureContentDefinable
    {
        void AddSignaturePart(FSignatureType sigType, IFSignaturePart part);
    }
}
