using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    /// <summary>
    /// Base of the V13 signature part calculators: holds the calculator and signature factories they work with
    /// (as the core's calculators of the current version do).
    /// </summary>
    internal abstract class BaseFSignaturePartCalculator : IFSignaturePartCalculator
    {
        protected IFSignatureFactory FSignatureFactory { get; }

        protected IFSignatureCalculatorFactory CalculatorFactory { get; }

        protected BaseFSignaturePartCalculator(IFSignatureCalculatorFactory calculatorFactory, IFSignatureFactory signatureFactory)
        {
            FSignatureFactory = signatureFactory ?? throw new ArgumentNullException(nameof(signatureFactory));
            CalculatorFactory = calculatorFactory ?? throw new ArgumentNullException(nameof(calculatorFactory));
        }

        public abstract IFSignatureValue Calculate(IFSignaturePart part, FSignatureTypeGroup signatureTypeGroup);
    }
}
