namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Container for block specific functional signatures.
    /// </summary>
    /// <typeparam name="T">Type of signature.</typeparam>
    internal class FunctionalSignaturesBlockData<T> : FunctionalSignaturesData<T>, IFunctionalSignaturesBlockData<T> where T : struct 
    {
        #region Properties

        /// <summary>
        /// Gets the block functional signatures.
        /// </summary>
        /// <value>
        /// The block signatures.
        /// </value>
        public IDictionary<IFBlock, T> BlockSignatures { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether all signatures were sucessfully calculated.
        /// </summary>
        /// <value>
        /// <c>true</c> if calculation was successful; otherwise, <c>false</c>.
        /// </value>
        public bool CalculatingSignaturesSuccessful { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Resets the functional signatures.
        /// </summary>
        public void ResetFunctionalSignatures()
        {
            // Only the overall functional signature is cleared; the block signatures, the system
            // signature and the success flag stay as they were.
            this.OverallFunctionalSignature = default(T);
        }

        #endregion Methods

        public FunctionalSignaturesBlockData(T overallFunctionalSignature, T functionalSystemSignature, IDictionary<IFBlock, T> blockSignatures) : base(overallFunctionalSignature, functionalSystemSignature)
        {
            // The dictionary is stored by reference, so changes made by the caller afterwards are
            // visible here.
            this.BlockSignatures = blockSignatures;
        }
    }
}
