/*
 * Contract for computing a signature from one data provider within one signature type group,
 * returning success as a bool.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal interface IFSignatureCalculator
    {
        bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup);
    }
}
