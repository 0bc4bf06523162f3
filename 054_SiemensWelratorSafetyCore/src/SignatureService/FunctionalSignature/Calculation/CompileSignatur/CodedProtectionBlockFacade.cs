/*
 * Adapts compiled expectation data, keyed by CodeBlockExpectationKind, to the FEC signature data
 * provider interface. Input and output requests both go through GetCalculationDataFromExpectation
 * to CheckAndGetDataElement, which looks up the requested kind and returns the Values of that
 * entry.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.CompileSignatur
{
    /// <summary>
    /// Facade to offer access to compiled protection block information
    /// </summary>
    internal class CodedProtectionBlockFacade : IFECSignatureCalculationDataProvider
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor and never null afterwards, so the lookups need no null
        /// check.
        /// </summary>
        private readonly ICodeBlockExpectationData m_CodedProtectionInformation;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CodedProtectionBlockFacade(ICodeBlockExpectationData codedProtectionInformation)
        {
            if (codedProtectionInformation == null)
            {
                throw new ArgumentNullException("codedProtectionInformation");
            }

            m_CodedProtectionInformation = codedProtectionInformation;
        }

        #endregion

        #region IFECSignatureCalculationDataProvider

        /// <summary>
        /// Gets the input expectations.
        /// </summary>
        public IEnumerable<ICodeBlockExpectationDataElement> GetInputExpectations()
        {
            return GetCalculationDataFromExpectation(CodeBlockExpectationKind.Input);
        }

        /// <summary>
        /// Gets the output expectations.
        /// </summary>
        public IEnumerable<ICodeBlockExpectationDataElement> GetOutputExpectations()
        {
            return GetCalculationDataFromExpectation(CodeBlockExpectationKind.Output);
        }

        #endregion

        #region Private members

        /// <summary>
        /// Gets the calculation data from given expectations
        /// </summary>
        private IEnumerable<ICodeBlockExpectationDataElement> GetCalculationDataFromExpectation(
            CodeBlockExpectationKind expectationKind)
        {
            return CheckAndGetDataElement(expectationKind);
        }

        /// <summary>
        /// Checks and get data elemente
        /// </summary>
        private IEnumerable<ICodeBlockExpectationDataElement> CheckAndGetDataElement(
            CodeBlockExpectationKind expectationKind)
        {
            // A missing kind is an error, not an empty result: both Input and Output keys must be
            // present, or the matching getter throws.
            if (!m_CodedProtectionInformation.ContainsKey(expectationKind))
            {
                throw new InvalidOperationException("The dictionary knows no key " + expectationKind);
            }

            // The elements come back in whatever order the stored entry's Values collection yields
            // them.
            return m_CodedProtectionInformation[expectationKind].Values;
        }

        #endregion
    }
}
