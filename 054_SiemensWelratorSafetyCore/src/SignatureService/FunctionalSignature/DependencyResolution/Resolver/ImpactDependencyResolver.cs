/*
 * Builds the signatures of impact functional elements and links them into the dependency walk.
 * ResolveSelf hands the element's element signature to its parent code block as an impact
 * signature. ResolveInputs records the base element's element signature as one this element
 * depends on. DefineSignatureContents fills the element signature in a fixed order: the referenced
 * object's signature, an identity part, an optional UDT interface part, then the signature list.
 * The element is cast to IFSignatureContentDefinable, IIdentOwner, IReferenceObjectOwner and
 * ImpactFunctionalElement, so it has to implement all of them.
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
    /// Dependency resolve stragety class for Impact-FE's
    /// </summary>
    internal class ImpactDependencyResolver : BaseDependencyResolver
    {
        public ImpactDependencyResolver(IFunctionalElementFactory feFactory,
                                        IFSignatureFactory fSignatureFactory,
                                        IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        /// <summary>
        /// The direct cast requires the parent to be a code block element. The child's element
        /// signature goes through AddImpactSignature rather than AddReferencedSignature, which the
        /// other resolvers use.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            ((ICodeBlockFunctionalElement)parentFElement).AddImpactSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        public override void ResolveInputs(IFunctionalElement fElement)
        {
            // The direct cast requires the concrete ImpactFunctionalElement. The element signature
            // of its BaseElement becomes a referenced signature of this element.
            fElement.AddReferencedSignature(((ImpactFunctionalElement)fElement).BaseElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;

            // The referenced object's element signature is added before the identity and the other
            // parts, so it comes first in the element signature's part order.
            AddReferenceObjectsSignatureContents(fElement);

            // add identity to functional signature
            fElementSigDef.AddIdentityPart(IdentityType.Functionaldentity,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentIdentity, fElement));

            // The UDT interface part is only considered when the element has an ident and that
            // ident's data access is fail-safe.
            if (((IIdentOwner)fElement).HasIdent)
            {
                // && binds tighter than ||, so the condition reads "BODY, or DBB with HasUdt". A
                // BODY operand qualifies whether or not it has a UDT, while a DBB operand
                // qualifies only with one.
                if (((IIdentOwner)fElement).IdentDataAccess.IsFailSafe)
                {
                    // Associated Data block identity
                    if (((((IIdentOwner)fElement).IdentDataAccess.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.BODY)) ||
                        (((IIdentOwner)fElement).IdentDataAccess.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.DBB) && ((IIdentOwner)fElement).IdentDataAccess.HasUdt)
                    
                    {
                        fElementSigDef.AddSignaturePart(FSignatureType.ElementSignature,
                                                        FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
                    }
                }
            }

            // add signatures list
            fElementSigDef.AddSignaturePart(FSignatureType.ElementSignature,
                                            FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }

        /// <summary>
        /// Protected so that derived resolvers can reuse it. When the element is not
        /// IFSignatureContentDefinable, nothing is added. Otherwise the element must also be an
        /// IReferenceObjectOwner, whose referenced object's element signature is appended as one
        /// part.
        /// </summary>
        protected void AddReferenceObjectsSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;
            if (fElementSigDef != null)
            {
                // reduced signature part
                fElementSigDef.AddSignaturePart(FSignatureType.ElementSignature,
                                                ((IReferenceObjectOwner)fElement).ReferencedObject.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
            }
        }
    }
}
