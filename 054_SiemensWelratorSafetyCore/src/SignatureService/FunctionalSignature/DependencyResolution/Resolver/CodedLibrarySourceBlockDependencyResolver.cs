/*
 * Variant of the code block resolver in which the parent references the block type signature
 * instead of the element signature. The block's system signature is not added to the parent. Child
 * resolution follows the inherited order and then resolves the dedicated reference handler as one
 * more element.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;

    internal class CodedLibrarySourceBlockDependencyResolver : CodeBlockDependencyResolver
    {
        public CodedLibrarySourceBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Replaces the inherited behaviour completely, so the parent gets no system signature part
        /// from this block.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.BlockTypeSignature));
        }

        public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            base.ResolveChildren(fElement, dependencyResolution);
            // The handler is resolved last, after the interface references, the flow element and
            // the children handled by the base.
            this.ResolveDedicatedReferences(fElement as ICodeBlockFunctionalElement, dependencyResolution);
        }

        private void ResolveDedicatedReferences(ICodeBlockFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            dependencyResolution.ResolveElement(fElement, fElement.DedicatedReferenceHandler);
        }
    }
}
