namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories
{
    public class FSignatureCalculatorFactory
    {
    }
}
