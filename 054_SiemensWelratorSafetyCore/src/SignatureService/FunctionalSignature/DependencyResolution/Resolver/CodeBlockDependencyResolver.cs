/*
 * Resolves a code block as a container with layered signatures. The impact list forms the inner
 * signature and the interface forms the outer signature, and both are nested into the element
 * signature. The element signature and the dedicated reference handler's identifier signature then
 * make up the block type signature, while a propagation part forms the system signature. Children
 * are resolved only after the interface references and the flow element. When resolved under a
 * parent, the block feeds both its element signature and its system signature into that parent.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;

    internal class CodeBlockDependencyResolver : ContainerDependencyResolver
    {
        public CodeBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Besides referencing the element signature, this nests the block's system signature into
        /// the parent's system signature, so the parent's system signature depends on this block's
        /// propagation part. The parent must implement IFSignatureContentDefinable.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
            var fsd = parentFElement as IFSignatureContentDefinable;
            fsd.AddSignaturePart(FSignatureType.SystemSignature, fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            var fsd = fElement as IFSignatureContentDefinable;
            if (fsd != null)
            {
                // The plain block name serves as the functional identity.
                fsd.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.PlainBlockName, fElement));
                fsd.AddSignaturePart(FSignatureType.InnerSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ImpactList, fElement));
                fsd.AddSignaturePart(FSignatureType.OuterSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.Interface, fElement));
                // The inner and outer signatures defined just above are nested as parts of the
                // element signature, in that order, followed by the signature list part.
                fsd.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());
                fsd.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.OuterSignature).AsPart());
                fsd.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
                fsd.AddSignaturePart(FSignatureType.BlockTypeSignature, fElement.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
                // The cast requires the element to implement ICodeBlockFunctionalElement. Its
                // DedicatedReferenceHandler supplies an identifier signature that is nested after
                // the element signature.
                fsd.AddSignaturePart(FSignatureType.BlockTypeSignature, (fElement as ICodeBlockFunctionalElement).DedicatedReferenceHandler.GetFElementFSignature(FSignatureType.IdentifierSignature).AsPart());
                fsd.AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.PropagationSignature, fElement));
            }
        }

        /// <summary>
        /// Fixed order: interface references first, then the flow element, then children and
        /// additional elements through the container base.
        /// </summary>
        public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            ResolveInterfaceRefs((ICodeBlockFunctionalElement)fElement, dependencyResolution);
            ResolveFlow((ICodeBlockFunctionalElement)fElement, dependencyResolution);
            base.ResolveChildren(fElement, dependencyResolution);
        }

        private void ResolveInterfaceRefs(ICodeBlockFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            // When the block reports no interface references, the enumeration is skipped.
            // Otherwise each reference is resolved with this block as its parent.
            if (fElement.HasInterfaceRefs)
            {
                foreach (var ir in fElement.InterfaceRefsEnumerable)
                {
                    dependencyResolution.ResolveElement(fElement, ir);
                }
            }
        }

        private void ResolveFlow(ICodeBlockFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            // The flow element is resolved exactly once, with this block as its parent.
            dependencyResolution.ResolveElement(fElement, fElement.FlowFunctionalElement);
        }
    }
}
