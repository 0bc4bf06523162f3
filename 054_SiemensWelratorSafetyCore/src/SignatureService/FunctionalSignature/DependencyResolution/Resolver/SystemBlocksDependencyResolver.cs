/*
 * Fills the system signature of the root system blocks container with its signature list part, but
 * only when the element supports content definition. There is no ResolveSelf override, so linking
 * to the parent follows ContainerDependencyResolver.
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
    /// Dependency resolve stragety class for Root-SystemBlocks FE's
    /// </summary>
    internal class SystemBlocksDependencyResolver : ContainerDependencyResolver
    {
        public SystemBlocksDependencyResolver(IFunctionalElementFactory feFactory,
                                              IFSignatureFactory fSignatureFactory,
                                              IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;
            // When the element is not IFSignatureContentDefinable, its system signature receives
            // no signature list part from this resolver.
            if (null != fElementSigDef)
            {
                fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                                FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
            }
        }
    }
}
