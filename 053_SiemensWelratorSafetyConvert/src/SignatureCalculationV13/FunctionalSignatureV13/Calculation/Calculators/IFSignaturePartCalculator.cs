/*
 * Contract that turns one signature part into a signature value for a type group;
 * IFSignatureCalculatorFactory.GetPartCalculator picks the implementation by order algorithm.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal interface IFSignaturePartCalculator
    {
        IFSignatureValue Calculate(IFSignaturePart part, FSignatureTypeGroup signatureTypeGroup);
    }
}
