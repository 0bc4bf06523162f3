/*
 * Defines the abstract base that signature calculators derive from. It holds two factories that
 * subclasses reach through protected properties, and it leaves Calculate abstract for each
 * subclass to implement. The constructor rejects a null value for either factory, so derived code
 * can use both properties without checking them.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal abstract class BaseFSignatureCalculator : IFSignatureCalculator
    {
        public abstract bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup);

        protected IFSignatureCalculatorFactory CalculatorFactory { get; }

        protected IFunctionalSignatureBlFactory BLFactory { get; }

        /// <summary>
        /// blFactory is checked before calculatorFactory, so if both are null the exception names
        /// blFactory. Neither property is assigned unless both checks pass.
        /// </summary>
        protected BaseFSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
        {
            if (blFactory == null)
            {
                throw new ArgumentNullException(nameof(blFactory));
            }
            if (calculatorFactory == null)
            {
                throw new ArgumentNullException(nameof(calculatorFactory));
            }

            CalculatorFactory = calculatorFactory;
            BLFactory = blFactory;
        }
    }
}
