/*
 * Gives flow elements an element signature made of a signature list and lets the parent container
 * reference it. DefineSignatureContents fills the element signature, and ResolveSelf registers it
 * with the parent.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver für Ablauf-bezogene Elemente (SplitPoint, MergePoint), das deren Signaturen an den jeweiligen
    /// übergeordneten Container übergibt
    /// </summary>
    class FlowDependencyResolver : BaseDependencyResolver
    {
        public FlowDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Only the element signature is passed on, and the parent receives it as a referenced
            // signature, not as a part.
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }
        /// <summary>
        /// The element is expected to implement IFSignatureContentDefinable, and the signature list
        /// part is the element signature's only content.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }
    }
}
