using System;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// A class that provides methods to calculate the functional signature.
    /// </summary>
    internal class FSignatureCalculation : IFSignatureCalculation
    {
        /// <summary>
        /// Business factory in use, defines some base behavior for the platform version.
        /// </summary>
        private IFunctionalSignatureBlFactory BLFactory { get; }

        #region IRecomposition-Implementation

        /// <summary>
        /// Constructor of the class
        /// </summary>
        public FSignatureCalculation(IFunctionalSignatureBlFactory blFactory)
        {
            // Fails at construction so a missing factory does not show up later during a
            // calculation.
            if (blFactory == null)
            {
                throw new ArgumentNullException(nameof(blFactory));
            }
            BLFactory = blFactory;
        }

        /// <summary>
        /// Program and system signatures run the same tree calculation and differ only in which
        /// calculator factory the business factory supplies.
        /// </summary>
        public bool CalculateFProgramFSignature(IFProgramFETree tree, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return ((IFSignatureCalculatableElement)tree).PerformCalculate(BLFactory.GetFSignatureCalculatorFactory(), fSignatureTypeGroup);
        }

        public bool CalculateSystemFSignature(IFProgramFETree tree, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return ((IFSignatureCalculatableElement)tree).PerformCalculate(BLFactory.GetFSystemSignatureCalculatorFactory(), fSignatureTypeGroup);
        }

        #endregion
    }
}
