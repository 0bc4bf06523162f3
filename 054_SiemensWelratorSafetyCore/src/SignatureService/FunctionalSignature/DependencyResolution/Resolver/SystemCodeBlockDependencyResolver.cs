/*
 * Prepares system code block elements. DefineSignatureContents sets a functional identity from the
 * library block functional signature part and a system identity from the library block version
 * GUID part. It then adds the system identity value part to the system signature. ResolveSelf
 * passes that system signature to the parent as a referenced signature.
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
    internal class SystemCodeBlockDependencyResolver : ContainerDependencyResolver
    {
        public SystemCodeBlockDependencyResolver(IFunctionalElementFactory feFactory,
                                                 IFSignatureFactory fSignatureFactory,
                                                 IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        /// <summary>
        /// The parent receives the block's system signature, not its element signature. The parent
        /// only needs IContainerFunctionalElement.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }

        /// <summary>
        /// The order matters: both identity parts are registered before the system identity value
        /// part is added to the system signature.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;
            // Every part is skipped together when the element is not IFSignatureContentDefinable,
            // leaving the identities and the system signature without parts from this resolver.
            // Otherwise, identity and system signature parts come from three different factory
            // part types: the functional signature, the version GUID and the system identity
            // value.
            if (null != fElementSigDef)
            {
                // add identity to functional signature
                fElementSigDef.AddIdentityPart(IdentityType.Functionaldentity,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LibBlockFunctionalSignature, fElement));

                // add identity to system-identity signature
                fElementSigDef.AddIdentityPart(IdentityType.SystemIdentity,
                                               FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LibBlockVersionGuid, fElement));

                // add full signature part
                fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                                FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SystemIdentityValue, fElement));
            }
        }
    }
}
