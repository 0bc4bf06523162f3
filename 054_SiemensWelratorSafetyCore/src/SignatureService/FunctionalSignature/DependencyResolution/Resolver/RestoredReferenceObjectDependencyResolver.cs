/*
 * Sets the identities of restored reference object elements. DefineSignatureContents adds a
 * restored functional identity part and a restored system identity part, and adds no signature
 * parts. ResolveSelf and ResolveInputs are not overridden, so linking to the parent follows
 * BaseDependencyResolver.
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
    /// Dependency resolve stragety class for Restored Reference Object FE's
    /// </summary>
    internal class RestoredReferenceObjectDependencyResolver : BaseDependencyResolver
    {
        public RestoredReferenceObjectDependencyResolver(IFunctionalElementFactory feFactory,
                                                         IFSignatureFactory fSignatureFactory,
                                                         IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // The result of the as-cast is used without a null check, so restored elements have to
            // implement IFSignatureContentDefinable.
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;
            // add identity to functional signature
            fElementSigDef.AddIdentityPart(IdentityType.Functionaldentity,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.RestoredIdentity, fElement));
            // The system identity is filled separately from the functional identity, each from its
            // own restored part.
            fElementSigDef.AddIdentityPart(IdentityType.SystemIdentity,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.RestoredSystemIdentity, fElement));
        }
    }
}
