/*
 * Defines the signatures of a global references container and lets the parent reference its
 * element signature. DefineSignatureContents resolves the identifier signature from the identity
 * value. It builds the element signature from that identifier signature plus a signature list, and
 * resolves the system signature from the system identity value.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    class GlobalReferencesDependencyResolver : ContainerDependencyResolver
    {
        public GlobalReferencesDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Only the element signature is handed to the parent, as a referenced signature.
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable ifElement = fElement as IFSignatureContentDefinable;
            // Elements that do not implement IFSignatureContentDefinable get no signature
            // contents.
            if (ifElement != null)
            {
                ifElement.AddSignaturePart(FSignatureType.IdentifierSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution, fElement, FSignaturePartType.IdentityValue));
                // The element signature takes the identifier signature first and then the
                // signature list part.
                ifElement.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.IdentifierSignature).AsPart());
                ifElement.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
                // The system signature uses the same reference resolution as the identifier
                // signature, but with the SystemIdentityValue part type.
                ifElement.AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution, fElement, FSignaturePartType.SystemIdentityValue));
            }
        }
    }
}
