/*
 * Gives library code block elements a fixed block type signature. DefineSignatureContents
 * registers a functional identity part built from the display name. It then copies that part's
 * signature value into the block type signature and marks it fixed. ResolveSelf hands the block
 * type signature, not the element signature, to the parent as a referenced signature.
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
    /// Dependency resolve stragety class for Library-CB-FE's
    /// </summary>
    internal class LibraryCodeBlockDependencyResolver : BaseDependencyResolver
    {
        public LibraryCodeBlockDependencyResolver(IFunctionalElementFactory feFactory,
                                                  IFSignatureFactory fSignatureFactory,
                                                  IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        /// <summary>
        /// The parent receives the block type signature whose value DefineSignatureContents set
        /// from the identity part.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.BlockTypeSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;

            // The identity part is added only when the element supports content definition. The
            // lines below still read that part back through IFSignatureCalculationPartProvider
            // whether or not it was added.
            if (null != fElementSigDef)
            {
                // Set block type part of block
                fElementSigDef.AddIdentityPart(IdentityType.Functionaldentity,
                                               FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LibBlockFunctionalSignatureByDisplayName, fElement));
            }

            // The direct cast to the concrete FSignature is needed because IsFixedSignature and
            // SignatureValue are set on that type.
            FSignature blockTypeSignature = (FSignature)fElement.FSignatures.GetSignature(FSignatureType.BlockTypeSignature);

            // The flag and the value are set together. Because the value is the identity part's
            // own signature, two blocks whose display-name identity parts have equal signatures
            // get equal block type signatures.
            blockTypeSignature.IsFixedSignature = true;
            blockTypeSignature.SignatureValue = ((IFSignatureCalculationPartProvider)fElement).GetIdentityPart(IdentityType.Functionaldentity).PartSignature;
        }
    }
}
