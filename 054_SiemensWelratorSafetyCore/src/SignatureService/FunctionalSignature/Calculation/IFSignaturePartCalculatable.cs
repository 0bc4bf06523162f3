using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <remarks>
    /// key will be used to register the observes in signature node container and
    /// in dependency observe component to register the target file blocks as
    /// dependency and also list all observees
    /// </remarks>
    internal interface IFSignaturePartCalculatable : IObservedObserver
    {
        /// <summary>
        /// The order algorithm selects the part calculator used for this element.
        /// </summary>
        FSignatureOrderAlgorithm OrderAlgorithm { get; }

        bool IsCalculated { get; }

        bool NeedsCalculation { get; }

        /// <summary>
        /// The calculator is passed by ref, so the implementation may replace it.
        /// </summary>
        bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator);

        /// <summary>
        /// Returns false when the part calculation does not succeed.
        /// </summary>
        bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup);
    }
}
