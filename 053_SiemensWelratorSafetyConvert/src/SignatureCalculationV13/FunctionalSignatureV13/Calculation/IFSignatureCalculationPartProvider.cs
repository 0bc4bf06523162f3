/*
 * Contract supplying the signature parts to calculate: an impact part, a list part, and one part
 * per signature type, each as an IFSignaturePart.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignatureCalculationPartProvider
    {
        IFSignaturePart GetImpactSignaturePart();
        IFSignaturePart GetListSignaturePart();
        IFSignaturePart GetFSignaturePart(FSignatureType sigType);
    }
}
