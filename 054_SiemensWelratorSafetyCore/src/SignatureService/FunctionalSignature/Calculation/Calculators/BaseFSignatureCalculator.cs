using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    /// <summary>
    /// Base implemenation for all specific signature calculator like interface, fec or protection.
    /// </summary>
    internal abstract class BaseFSignatureCalculator : IFSignatureCalculator
    {
        #region Properties

        /// <summary>
        /// Gets the calculator factory.
        /// </summary>
        protected IFSignatureCalculatorFactory CalculatorFactory { get; }

        /// <summary>
        /// Gets the signature factory.
        /// </summary>
        protected IFunctionalSignatureBlFactory BLFactory { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        protected BaseFSignatureCalculator(
            IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
        {
            // Both factories are checked up front, so derived calculators can use them without
            // null checks.
            if (blFactory == null)
            {
                throw new ArgumentNullException("blFactory");
            }

            if (calculatorFactory == null)
            {
                throw new ArgumentNullException("calculatorFactory");
            }

            CalculatorFactory = calculatorFactory;
            BLFactory = blFactory;
        }

        #endregion

        #region IFSignatureCalculator members

        /// <summary>
        /// Calculates the signature part.
        /// </summary>
        public abstract bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup);

        #endregion
    }
}
