/*
 * Prepares system data block elements. DefineSignatureContents sets a functional identity from the
 * block name part and a system identity from the interface part. It then adds the system identity
 * value part to the system signature. ResolveSelf passes that system signature to the parent as a
 * referenced signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolve stragety class for ROOT-SNLB-FE's
    /// </summary>
    internal class SystemDataBlockDependencyResolver : ContainerDependencyResolver
    {
        public SystemDataBlockDependencyResolver(IFunctionalElementFactory feFactory,
                                                 IFSignatureFactory fSignatureFactory,
                                                 IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        /// <summary>
        /// The data block's system signature joins the parent's referenced signatures. The parent
        /// only needs IContainerFunctionalElement.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }

        /// <summary>
        /// This mirrors the system code block resolver, but the identities come from the block name
        /// and the interface instead of the library block signature and version GUID.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;
            // Every part is skipped together when the element is not IFSignatureContentDefinable.
            // Otherwise both identity parts are registered before the system identity value part
            // is added to the system signature.
            if (null != fElementSigDef)
            {
                // add identity to functional signature
                fElementSigDef.AddIdentityPart(IdentityType.Functionaldentity,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.BlockName, fElement));

                // add identity to system-identity signature
                fElementSigDef.AddIdentityPart(IdentityType.SystemIdentity,
                                               FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.Interface, fElement));

                // add full signature part
                fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                                FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SystemIdentityValue, fElement));
            }
        }
    }
}
