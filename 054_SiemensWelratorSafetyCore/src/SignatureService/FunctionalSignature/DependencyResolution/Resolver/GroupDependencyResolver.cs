/*
 * Gives a group a system signature made of a signature list and lets the parent reference it.
 * DefineSignatureContents fills the signature, and ResolveSelf registers it with the parent.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    class GroupDependencyResolver : ContainerDependencyResolver
    {
        public GroupDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // For a group, the parent references the system signature, not the element signature.
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }
        /// <summary>
        /// The signature list part is requested without the extra true argument used for module
        /// init data containers.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }
    }
}
