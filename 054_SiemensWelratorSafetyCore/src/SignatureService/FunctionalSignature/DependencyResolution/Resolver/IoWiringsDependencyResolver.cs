/*
 * Resolves I/O wiring container elements, which work only with system signatures.
 * DefineSignatureContents puts the signature list part into the element's system signature.
 * ResolveSelf then appends that system signature as a part of the parent's own system signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolve stragety class for I/O wiring FE's
    /// </summary>
    internal class IoWiringsDependencyResolver : ContainerDependencyResolver
    {
        public IoWiringsDependencyResolver(IFunctionalElementFactory feFactory,
                                           IFSignatureFactory fSignatureFactory,
                                           IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        /// <summary>
        /// Unlike most resolvers here, the child enters the parent as a signature part and not
        /// through AddReferencedSignature. The direct cast therefore requires the parent to
        /// implement IFSignatureContentDefinable.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            ((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.SystemSignature,
                                                                           fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // The result of the as-cast is used without a null check, so I/O wiring elements have
            // to implement IFSignatureContentDefinable.
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;

            fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                            FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }
    }
}
