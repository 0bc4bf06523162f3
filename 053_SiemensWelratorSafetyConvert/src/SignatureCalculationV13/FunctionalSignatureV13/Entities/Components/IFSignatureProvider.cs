/*
 * Common view of anything that carries a signature: an identifier, its signature value, the
 * IFSignature behind it, and a form that can serve as a signature part in calculation.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IFSignatureProvider
    {
        string Identifier { get; }

        IFSignatureValue SignatureValue { get; }

        IFSignature GetFSignature();

        IFSignaturePart AsPart();
    }
}
