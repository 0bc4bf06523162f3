/*
 * Calculates an element's signatures for one signature type group from its data provider and
 * returns a bool result.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    interface IFSignatureCalculator
    {
        bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup);
    }
}
