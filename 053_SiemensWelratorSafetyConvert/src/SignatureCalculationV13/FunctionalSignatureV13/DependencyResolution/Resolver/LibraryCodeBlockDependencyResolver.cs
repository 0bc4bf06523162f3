/*
 * Gives a library or type code block element a block type signature equal to its identity value
 * and links that signature into the parent. DefineSignatureContents does not append parts as the
 * other resolvers do. It assigns the identity part's value straight to the SignatureValue of the
 * existing BlockTypeSignature, so a second call replaces the value rather than adding to it.
 * ResolveSelf registers that block type signature with the parent container as a referenced
 * signature.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="LibraryCodeBlockFunctionalElement"/> and <see cref="TypeCodeBlockFunctionalElement"/>.
    /// </summary>
    internal class LibraryCodeBlockDependencyResolver : BaseDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public LibraryCodeBlockDependencyResolver(IFunctionalElementFactory feFactory,
                                                  IFSignatureFactory fSignatureFactory,
                                                  IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory,
                   fSignatureFactory,
                   fSignaturePartFactory)
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// Only the block type signature is passed on; no element or system signature of this block
        /// is resolved into the parent here.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Resolve type signature of library code block functional element into parent (FB)
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.BlockTypeSignature));
        }
        /// <summary>
        /// The IdentityValue part is requested once and its PartSignature is assigned as the whole
        /// signature value. The cast requires GetSignature to return an FSignature for
        /// BlockTypeSignature. Another type throws InvalidCastException, and null fails when
        /// SignatureValue is set.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get sig part 'IdentityValue'
            IFSignaturePart idValue = FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement);
            // Set as content of 'BlockTypeSignature'
            ((FSignature)fElement.FSignatures.GetSignature(FSignatureType.BlockTypeSignature)).SignatureValue = idValue.PartSignature;
        }

        #endregion
    }
}
