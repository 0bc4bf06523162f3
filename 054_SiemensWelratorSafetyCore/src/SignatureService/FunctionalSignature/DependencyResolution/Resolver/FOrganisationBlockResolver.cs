/*
 * Defines the signatures of an organisation block and connects them to the parent.
 * DefineSignatureContents builds the inner signature from the block properties. It then builds the
 * element signature from that inner signature plus a signature list. ResolveSelf lets the parent
 * reference the element signature and appends the block's system signature as a part to the
 * parent's system signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver fuer die Organisationsbausteine.
    /// </summary>
    class FOrganisationBlockResolver : ContainerDependencyResolver
    {

        public FOrganisationBlockResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
        : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // The parent receives the element signature as a reference, and it must also implement
            // IFSignatureContentDefinable for the system signature step that follows.
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
            (parentFElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.SystemSignature, fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());

        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable definableFElement = fElement as IFSignatureContentDefinable;
            // Elements that do not implement IFSignatureContentDefinable get no signature
            // contents.
            if (definableFElement != null)
            {
                definableFElement.AddSignaturePart(FSignatureType.InnerSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.FOBProperties, fElement));
                // The element signature holds the inner signature first and then the signature
                // list part.
                definableFElement.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());
                definableFElement.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
            }
        }
    }
}
