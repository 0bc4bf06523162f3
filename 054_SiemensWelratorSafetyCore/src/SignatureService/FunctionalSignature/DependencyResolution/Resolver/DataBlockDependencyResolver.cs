/*
 * Resolves a data block. Its parent references the block's element signature. That signature is
 * defined from the block's interface part alone, with the block name as its functional identity.
 * Only self resolution and signature contents are overridden here.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;

    internal class DataBlockDependencyResolver : BaseDependencyResolver
    {
        public DataBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // The element is expected to implement IFSignatureContentDefinable, because the cast
            // result is used without a null check.
            var fsd = fElement as IFSignatureContentDefinable;

            fsd.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.BlockName, fElement));
            // The interface part is the only element signature part, so this signature follows
            // only what the part factory derives from the interface.
            fsd.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.Interface, fElement));
        }
    }
}
