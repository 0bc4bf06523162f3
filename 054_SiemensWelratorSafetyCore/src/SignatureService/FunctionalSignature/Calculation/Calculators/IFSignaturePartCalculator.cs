/*
 * Turns one signature part into a signature value for a type group;
 * IFSignatureCalculatorFactory.GetPartCalculator supplies implementations per order algorithm.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal interface IFSignaturePartCalculator
    {
        IFSignatureValue Calculate(IFSignaturePart part, FSignatureTypeGroup signatureTypeGroup);
    }
}
