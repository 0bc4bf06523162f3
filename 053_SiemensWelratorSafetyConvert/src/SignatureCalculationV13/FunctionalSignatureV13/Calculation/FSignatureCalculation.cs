/*
 * Runs a signature calculation over an F-program tree: the tree is cast to
 * IFSignatureCalculatableElement and PerformCalculate is called with a calculator factory taken
 * from BLFactory. The two public methods differ only in which factory they pass, the FSignature
 * calculator factory or the FSystemSignature calculator factory.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal class FSignatureCalculation : IFSignatureCalculation
    {
        #region properties
        private IFunctionalSignatureBlFactory BLFactory { get; set; }
        #endregion

        public FSignatureCalculation(IFunctionalSignatureBlFactory blFactory)
        {
            if (blFactory == null)
            {
                throw new ArgumentNullException("blFactory");
            }
            BLFactory = blFactory;
        }

        /// <summary> Calculates FSignature </summary>
        public bool CalculateFProgramFSignature(IFProgramFETree tree, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The cast throws InvalidCastException when the tree does not implement
            // IFSignatureCalculatableElement, and the bool result is whatever PerformCalculate
            // returns.
            return ((IFSignatureCalculatableElement)tree).PerformCalculate(this.BLFactory.GetFSignatureCalculatorFactory(), fSignatureTypeGroup);
        }

        /// <summary> Calculates FSystemSignature </summary>
        public bool CalculateSystemFSignature(IFProgramFETree tree, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return ((IFSignatureCalculatableElement)tree).PerformCalculate(this.BLFactory.GetFSystemSignatureCalculatorFactory(), fSignatureTypeGroup);
        }
    }
}
