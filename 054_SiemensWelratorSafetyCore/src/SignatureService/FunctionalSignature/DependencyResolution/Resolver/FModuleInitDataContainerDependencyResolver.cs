/*
 * Builds the system signature of a container of module init data and passes it to the parent.
 * DefineSignatureContents fills the signature from a signature list part. ResolveSelf appends it
 * as a part to the parent's own system signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver der die Verwaltung der Signaturen von Modul-Init Containern uebernehmen soll.
    /// </summary>
    class FModuleInitDataContainerDependencyResolver : ContainerDependencyResolver
    {
        public FModuleInitDataContainerDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }

        /// <summary>
        /// The signature is added as a part of the parent's system signature, not as a referenced
        /// signature, so the parent must implement IFSignatureContentDefinable.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            (parentFElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.SystemSignature, fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
        }
        
        /// <summary>
        /// The factory gets a third argument of true here, unlike the plain signature list used by
        /// the other resolvers in these files.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement, true));
        }
    }
}
