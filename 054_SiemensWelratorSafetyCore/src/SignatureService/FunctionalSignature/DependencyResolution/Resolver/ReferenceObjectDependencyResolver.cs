/*
 * Builds the signatures of reference object elements and decides how each one reaches its parent
 * code block, based on the first local data element. If that element is not functionally relevant,
 * the object is not passed to the parent. If it is global, the object is registered as a global
 * reference. Otherwise a local signature created for the object is added to the block's
 * references. DefineSignatureContents follows the same split across the inner, outer, element and
 * call signatures.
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
    /// Dependency resolve stragety class for Reference Object FE's
    /// </summary>
    internal class ReferenceObjectDependencyResolver : BaseDependencyResolver
    {
        public ReferenceObjectDependencyResolver(IFunctionalElementFactory feFactory,
                                                 IFSignatureFactory fSignatureFactory,
                                                 IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // The parent is expected to be a code block element and the child a reference object
            // element. Neither as-cast is checked before use.
            var codeBlockParentElement = parentFElement as ICodeBlockFunctionalElement;
            var referenceObjectElement = fElement as IReferenceObjectFunctionalElement;

            // Only index 0 of LocalDataElements is read, so the list must hold at least one entry.
            // If that entry is not functionally relevant, nothing is linked to the parent.
            if (referenceObjectElement.LocalDataElements[0].IsFunctionalRelevant)
            {
                if (referenceObjectElement.LocalDataElements[0].IsGlobal)
                {
                    // add as global reference to TreeRootElement
                    codeBlockParentElement.AddGlobalReference(fElement);
                }
                else
                {
                    // add to ROs inner signature list
                    codeBlockParentElement.AddReferencedSignature(FSignatureFactory.CreateForReferenceObjectToLocalSignature(fElement, FSignatureType.ElementSignature));
                }
            }
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;

            // reduced signature part
            fElementSigDef.AddSignaturePart(FSignatureType.InnerSignature,
                                            FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.DataType, fElement));

            // This is the same relevance and global test that ResolveSelf applies. For an
            // irrelevant object, only the data type part reaches the inner signature.
            if (((IReferenceObjectFunctionalElement)fElement).LocalDataElements[0].IsFunctionalRelevant)
            {
                // add prefixed AddressRef to SigPart and to InnerSignature
                fElementSigDef.AddSignaturePart(FSignatureType.InnerSignature,
                                                FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LocalRefPosition, fElement));

                if (((IReferenceObjectFunctionalElement)fElement).LocalDataElements[0].IsGlobal)
                {
                    // add prefixed Value of TargetReferenceHandler of the parent block
                    var targetReferenceHandler = ((CodeBlockFunctionalElement)fElement.ParentElement).DedicatedReferenceHandler;
                    fElementSigDef.AddSignaturePart(FSignatureType.OuterSignature,
                                                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ParentRefPosition, fElement, targetReferenceHandler));
                }
                else
                {
                    // add prefixed ValueOfRo to SigPart and to ElementSignature
                    fElementSigDef.AddSignaturePart(FSignatureType.ElementSignature,
                                                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
                }
            }

            // The inner and outer signatures are appended after the parts above, so they already
            // hold their contents. A local object's element signature is identity value, inner,
            // outer. A global or irrelevant object's is inner, outer.
            fElementSigDef.AddSignaturePart(FSignatureType.ElementSignature,
                                            fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());

            fElementSigDef.AddSignaturePart(FSignatureType.ElementSignature,
                                            fElement.GetFElementFSignature(FSignatureType.OuterSignature).AsPart());

            // The identity value goes into the call signature for every reference object, whether
            // relevant, global or local.
            fElementSigDef.AddSignaturePart(FSignatureType.CallSignature,
                                            FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
        }
    }
}
