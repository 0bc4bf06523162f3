/*
 * Contract for an element that contributes a part to a signature and takes part in the observer
 * network it inherits; IsCalculated and NeedsCalculation let callers skip work, and
 * PerformCalculatePart runs its own calculation.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignaturePartCalculatable : IObservedObserver
    {
        FSignatureOrderAlgorithm OrderAlgorithm { get; }
        bool IsCalculated { get; }
        bool NeedsCalculation { get; }
        /// <summary>
        /// crcCalculator is passed by ref, so the implementation may replace the caller's CRC
        /// instance, not only feed values into it.
        /// </summary>
        bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator);
        bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup);
    }
}
