/*
 * Passes dedicated references up to the parent and defines position, identifier and system
 * signatures through reference resolution. ResolveSelf copies each element referenced by this
 * element into the parent's reference handler. It then makes the parent reference this element's
 * position signature. DefineSignatureContents fills that position signature only when a parent
 * reference handler exists, and always fills the identifier and system signatures.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver fuer dedicated Verknuepfungen. Uebernimmt insbesondere die Verknuepfungen auf PositionsSignatur.
    /// Verknuepft im eigenen FE die IDValue bzw. SystemIDValue.
    /// </summary>
    class DedicatedReferencesDependencyResolver : BaseDependencyResolver
    {
        public DedicatedReferencesDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // When the parent is not an IReferenceHandler, the method does nothing: no elements
            // are copied and no position signature is referenced.
            IReferenceHandler parentRefHandler = parentFElement as IReferenceHandler;
            if (parentRefHandler != null)
            {
                // fElement must itself be an IReferenceHandler, and its referenced elements are
                // added to the parent one by one, in order.
                foreach (IFunctionalElement refElement in (fElement as IReferenceHandler).ReferencedElements)
                {
                    parentRefHandler.AddReferencedElement(refElement);
                }
                parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.PositionSignature));
            }
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable definableFElement = fElement as IFSignatureContentDefinable;
            if (definableFElement != null)
            {
                // Without a parent reference handler, the position signature gets no part from
                // this method.
                if ((fElement as IReferenceHandler).ParentReferenceHandler != null)
                {
                    definableFElement.AddSignaturePart(FSignatureType.PositionSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution, fElement, FSignaturePartType.ParentRefPosition));
                }
                // The identifier and system signatures are both resolved through
                // ReferenceResolution and differ only in the requested part type, IdentityValue or
                // SystemIdentityValue.
                definableFElement.AddSignaturePart(FSignatureType.IdentifierSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution, fElement, FSignaturePartType.IdentityValue));
                definableFElement.AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution, fElement, FSignaturePartType.SystemIdentityValue));

            }
        }
    }
}
