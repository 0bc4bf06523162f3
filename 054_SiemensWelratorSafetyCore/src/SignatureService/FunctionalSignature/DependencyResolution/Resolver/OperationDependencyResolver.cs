/*
 * Treats operation elements as containers. DefineSignatureContents puts the signature list part
 * into the operation's system signature. ResolveSelf passes that system signature to the parent as
 * a referenced signature, so the parent's references include the operation's signature-list-based
 * system signature.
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
    /// Dependency resolve stragety class for Operation FE's
    /// </summary>
    internal class OperationDependencyResolver : ContainerDependencyResolver
    {
        public OperationDependencyResolver(IFunctionalElementFactory feFactory,
                                           IFSignatureFactory fSignatureFactory,
                                           IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        /// <summary>
        /// Unlike the I/O wiring resolver, this adds the child as a referenced signature rather
        /// than a part. The parent therefore only needs IContainerFunctionalElement.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // The result of the as-cast is dereferenced on the next line without a check, so
            // operation elements have to implement IFSignatureContentDefinable.
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;
            fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                            FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }
    }
}
