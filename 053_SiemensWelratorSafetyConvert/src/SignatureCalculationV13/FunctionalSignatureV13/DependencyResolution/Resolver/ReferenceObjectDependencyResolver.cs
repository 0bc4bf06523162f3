using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="ReferenceObjectFunctionalElement"/> and <see cref="ArrayElementReferenceObjectFunctionalElement"/>.
    /// </summary>
    internal class ReferenceObjectDependencyResolver : BaseDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public ReferenceObjectDependencyResolver(IFunctionalElementFactory feFactory,
                                                 IFSignatureFactory fSignatureFactory,
                                                 IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory,
                   fSignatureFactory,
                   fSignaturePartFactory)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// There are three outcomes. If the first local data element is not functionally relevant,
        /// nothing reaches the parent. If it is global, the element is registered as a global
        /// reference of the code block. Otherwise a reference-object-to-local signature is added to
        /// the code block.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Get elements
            ICodeBlockFunctionalElement code = parentFElement as ICodeBlockFunctionalElement;
            // The parent must be a code block element and the element a
            // ReferenceObjectFunctionalElement with at least one local data element. Index 0 is
            // the object itself; any array index expression is not part of it.
            ReferenceObjectFunctionalElement refObj = fElement as ReferenceObjectFunctionalElement;

            // Get local data part of reference object -> the elements arrayIndexExpr is excluded
            if (refObj.LocalDataElements[0].IsFunctionalRelevant)
            {
                // A global object's contribution is collected through the code block's global
                // references instead of entering the code block signature directly.
                if (refObj.LocalDataElements[0].IsGlobal)
                {
                    // Add global reference to code block element for referenced block
                    code.AddGlobalReference(fElement);
                }
                else
                {
                    // Resolve local reference via signaturte reference object type signature into parent (Code block)
                    code.AddReferencedSignature(FSignatureFactory.CreateForReferenceObjectToLocalSignature(fElement, FSignatureType.ElementSignature));
                }
            }
        }
        /// <summary>
        /// Inner and outer signatures must have all their parts before they are added as parts of
        /// the element signature further down. The call signature holds only the identity value.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement. Null possible if cause in fElement.
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // The datatype of the referenced object has to be added to inner signature
            definable.AddSignaturePart(FSignatureType.InnerSignature,
                                       FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.DataType, fElement));

            // Resolve local position if ref obj is local
            if (((ReferenceObjectFunctionalElement)fElement).LocalDataElements[0].IsFunctionalRelevant)
            {
                // Add local position signature part to 'Inner-'signature
                definable.AddSignaturePart(FSignatureType.InnerSignature,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LocalRefPosition, fElement));

                // Add parent reference position to reference object types signature if object is global
                if (((ReferenceObjectFunctionalElement)fElement).LocalDataElements[0].IsGlobal)
                {
                    // Add parent reference position to 'Outer-'signature
                    IReferenceHandler refHandler = ((CodeBlockFunctionalElement)fElement.ParentElement).DedicatedReferenceHandler;
                    // The parent must be a CodeBlockFunctionalElement. Its dedicated reference
                    // handler supplies the position of this reference within the parent.
                    IFSignaturePart outerSigPart = FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ParentRefPosition,
                                                                                           fElement, refHandler);
                    // A global object gets no identity value in its element signature. A local one
                    // gets it in the branch below instead of an outer part.
                    definable.AddSignaturePart(FSignatureType.OuterSignature, outerSigPart);
                }
                else
                {
                    // Add Ident signature part
                    definable.AddSignaturePart(FSignatureType.ElementSignature,
                                               FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
                }
            }
            // Resolve inner signature list to element signature
            definable.AddSignaturePart(FSignatureType.ElementSignature,
                                       fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());

            // Resolve outer signature list to element signature
            definable.AddSignaturePart(FSignatureType.ElementSignature,
                                       fElement.GetFElementFSignature(FSignatureType.OuterSignature).AsPart());

            // Resolve ident value into call signature
            definable.AddSignaturePart(FSignatureType.CallSignature,
                                       FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
        }

        #endregion
    }
}
