/*
 * Resolves a called-block element, which is a satellite of a base element. Its element signature
 * is registered on that base element, not on the container passed in as parent. Its contents start
 * with the element signature of the object it refers to, followed by identity and value parts.
 * Library block calls add three library-specific parts. Other calls use only the IdentIdentity
 * part as their functional identity.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

    internal class CalledBlockDependencyResolver : BaseDependencyResolver
    {
        public CalledBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// The parent argument is not used here. The element is expected to implement
        /// ISatelliteElement, because the result of the cast is dereferenced without a null check.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            var satelliteFunctionalElement = fElement as ISatelliteElement;
            satelliteFunctionalElement.BaseElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            var fsd = fElement as IFSignatureContentDefinable;

            // Runs before any other part is added, so the referenced object's element signature is
            // the first part this element's element signature receives.
            AddReferenceObjectsSignatureContents(fElement);

            // Library calls add a functional identity, a system identity and an identifier part.
            // Every other called block gets the IdentIdentity part as its functional identity.
            if (fElement is CalledLibBlockFunctionalElement)
            {
                fsd.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LibBlockFunctionalSignature, fElement));
                fsd.AddIdentityPart(IdentityType.SystemIdentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LibBlockVersionGuid, fElement));
                fsd.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LibBlockIdentifier, fElement));
            }
            else
            {
                fsd.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentIdentity, fElement));
            }

            // Both branches end with the identity value and signature list parts. For library
            // calls, these come after the library identifier part.
            fsd.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
            fsd.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }

        private void AddReferenceObjectsSignatureContents(IFunctionalElement fElement)
        {
            var fsd = fElement as IFSignatureContentDefinable;
            if (fsd != null)
            {
                // The cast assumes that any element implementing IFSignatureContentDefinable also
                // implements IReferenceObjectOwner. The referenced object's element signature is
                // nested into this one through AsPart.
                fsd.AddSignaturePart(FSignatureType.ElementSignature, ((IReferenceObjectOwner)fElement).ReferencedObject.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
            }
        }
    }
}
