/*
 * Builds the identifier, element and system signatures of a global references element from parts
 * made by the signature part factory, and links the finished element signature into the parent
 * container. DefineSignatureContents fills the identifier signature first, then folds it into the
 * element signature together with the child signature list. It fills the system signature
 * separately with a system identity resolution. ResolveSelf registers only the element signature
 * with the parent as a referenced signature.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="GlobalReferencesFunctionalElement"/>.
    /// </summary>
    internal class GlobalReferencesDependencyResolver : ContainerDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public GlobalReferencesDependencyResolver(IFunctionalElementFactory feFactory,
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
        /// Only the element signature goes to the parent; the identifier and system signatures
        /// built below are not passed on here.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Resolve signature part of GlobalReferencesFunctionalElement into parent (CodeBlock or FB of Operations)
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }
        /// <summary>
        /// The identifier part and the system part are both ReferenceResolution parts of this
        /// element, differing only in the third argument, IdentityValue versus SystemIdentityValue.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement. Null possible if cause in fElement.
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // An element that does not implement IFSignatureContentDefinable gets no parts at all
            // from this method, so each of its signatures keeps whatever it held before the call.
            if (definable != null)
            {
                // Resolve ident value for signature and merge all signatures
                definable.AddSignaturePart(FSignatureType.IdentifierSignature,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution,
                                                                                   fElement,
                                                                                   FSignaturePartType.IdentityValue));
                // The identifier signature, given its part one step earlier, is wrapped with
                // AsPart and becomes the first part added to the element signature.
                definable.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.IdentifierSignature).AsPart());
                // The child signature list follows as the second part added to the element
                // signature.
                definable.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
                // The system signature receives only the system identity resolution, not the
                // element or identifier signatures.
                definable.AddSignaturePart(FSignatureType.SystemSignature,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution,
                                                                                   fElement,
                                                                                   FSignaturePartType.SystemIdentityValue));
            }
        }

        #endregion
    }
}
