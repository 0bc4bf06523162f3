/*
 * Takes a call to a library block and reads its identity and system identity values from a library
 * identifier accessor instead of from the ident data access. Everything else, including the ident
 * data access handling and the called F block lookup, is inherited unchanged. The accessor is
 * given the same ident data access that the base class keeps, so it resolves the entry for this
 * particular call.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// This class represents an entry in the library signature database of the compilers.
    /// It differs to the <see cref="CalledBlockFunctionalElement"/> in the signatures obtained from the library signature database.
    /// </summary>
    internal class CalledLibBlockFunctionalElement : CalledBlockFunctionalElement
    {
        /// <summary>
        /// Set once in the constructor and never null after construction succeeds.
        /// </summary>
        private ILibIdentifierAccessor LibIdentifierAccessor { get; set; }

        public CalledLibBlockFunctionalElement(
            ICodeBlockFunctionalElement parentElement, 
            IFunctionalElement declaringElement, 
            IIdentDataAccess identDataAccess, 
            ILibIdentifierAccessor libIdentifierAccessor, 
            IFSignatureFactory fSignatureFactory)
            : base(parentElement, declaringElement, identDataAccess, fSignatureFactory)
        {
            // The base constructor has already checked identDataAccess, so a null identDataAccess
            // is reported before a null accessor.
            if (libIdentifierAccessor == null)
            {
                throw new ArgumentNullException("libIdentifierAccessor");
            }
            LibIdentifierAccessor = libIdentifierAccessor;
        }

        /// <summary>
        /// Replaces the base identity, which comes from the ident data access, with the functional
        /// identifier the accessor returns for this call.
        /// </summary>
        protected override IFSignatureValue IdentityValue
        {
            get
            {
                return LibIdentifierAccessor.GetLibCallFunctionalIdentifier(m_IdentDataAccess);
            }
        }

        /// <summary>
        /// Overrides the inherited system identity with the library's system version identifier for
        /// this call.
        /// </summary>
        protected override IFSignatureValue SystemIdentityValue
        {
            get
            {
                return LibIdentifierAccessor.GetLibCallSystemVersionIdentifier(m_IdentDataAccess);
            }
        }
    }
}
