/*
 * Abstract base for signature part calculators. It stores the calculator factory and the signature
 * factory that derived classes pass in, and leaves Calculate to them; Calculate turns one
 * signature part and a type group into a signature value. Both factories are checked for null on
 * construction, so subclasses can use the two properties without further checks.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    /// <summary>
    /// Base implemenation for all specific signature part calculator.
    /// </summary>
    internal abstract class BaseFSignaturePartCalculator : IFSignaturePartCalculator
    {
        #region Properties

        /// <summary>
        /// Gets the signature factory.
        /// </summary>
        protected IFSignatureFactory FSignatureFactory { get; }

        /// <summary>
        /// Gets the calculator factory.
        /// </summary>
        protected IFSignatureCalculatorFactory CalculatorFactory { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        protected BaseFSignaturePartCalculator(
            IFSignatureCalculatorFactory calculatorFactory, IFSignatureFactory signatureFactory)
        {
            // The signature factory is checked first, so when both arguments are null the
            // exception names signatureFactory; the parameter order is calculator factory first,
            // signature factory second.
            FSignatureFactory = signatureFactory ?? throw new ArgumentNullException("signatureFactory");
            CalculatorFactory = calculatorFactory ?? throw new ArgumentNullException("calculatorFactory");
        }

        #endregion

        #region IFSignatureCalculator members

        /// <summary>
        /// Calculates the signature part.
        /// </summary>
        public abstract IFSignatureValue Calculate(IFSignaturePart part, FSignatureTypeGroup signatureTypeGroup);

        #endregion
    }
}
