/*
 * Strategy contract that starts a calculation for one data provider within a signature type group
 * and reports success as a bool.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Strategies
{
    internal interface IFECalculationStrategy
    {
        bool StartCalculate(IFSignatureCalculationDataProvider calculatableElement, FSignatureTypeGroup signatureTypeGroup);
    }
}
