/*
 * The element calculates its own signatures for a type group with calculators taken from the given
 * factory, returning a bool.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IFSignatureCalculatableElement
    {
        bool PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup);
    }
}
