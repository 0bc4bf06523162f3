/*
 * Gives a single module init element a system signature built from its module driver init data and
 * lets the parent reference that signature. DefineSignatureContents fills the signature, and
 * ResolveSelf hands it to the parent.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver der die Verwaltung der Signaturen von Modul-Inits uebernehmen soll.
    /// </summary>
    class FModuleInitDataResolver : BaseDependencyResolver
    {
        public FModuleInitDataResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Unlike the module init data container resolver, this registers the signature as a
            // referenced signature of the parent instead of appending it as a part.
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }
        
        /// <summary>
        /// Only the system signature is defined, from a single ModuleDriverInitData part.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ModuleDriverInitData, fElement));
        }
    }
}
