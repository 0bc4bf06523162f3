using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="ImpactFunctionalElement"/>.
    /// </summary>
    internal class ImpactDependencyResolver : BaseDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructur.
        /// </summary>
        public ImpactDependencyResolver(IFunctionalElementFactory feFactory,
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
        /// The parent must be a code block element, or the cast throws. Impact signatures go to a
        /// separate impact slot of the code block, not to its referenced signatures.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Resolve Impact signature part into parent
            ((ICodeBlockFunctionalElement)parentFElement).AddImpactSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }
        /// <summary>
        /// The element must be an ImpactFunctionalElement. The base element's element signature
        /// becomes an input of this impact, so changes in the base element reach the impact
        /// signature.
        /// </summary>
        public override void ResolveInputs(IFunctionalElement fElement)
        {
            // Resolve referenced Impacts signature in base element of target element
            fElement.AddReferencedSignature(((ImpactFunctionalElement)fElement).BaseElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }
        /// <summary>
        /// Order of parts in the element signature: referenced object first, then the UDT interface
        /// where it applies, then the child list.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement. Null possible if cause in fElement.
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // Resolve signature part from reference object
            AddReferenceObjectsSignatureContents(fElement);

            // Resolve UDT interface into signature
            if (((IIdentOwner)fElement).HasIdent && ((IIdentOwner)fElement).IdentDataAccess.OperandType == TypeClass.udt)
            {
                // Added only when the element has an ident and its operand type is a UDT; for
                // other operand types the interface layout plays no part.
                definable.AddSignaturePart(FSignatureType.ElementSignature,
                                           FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
            }

            // Resolve signatures of child elements
            definable.AddSignaturePart(FSignatureType.ElementSignature,
                                       FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }
        /// <summary>
        /// The element must implement IReferenceObjectOwner, or the cast throws. Nothing is added
        /// when the element is not definable.
        /// </summary>
        protected void AddReferenceObjectsSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement. Null possible if cause in fElement.
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // Resolve signature part from reference object
            if (definable != null)
            {
                // The referenced object's whole element signature enters this element as one part,
                // so any change there changes this signature too.
                definable.AddSignaturePart(FSignatureType.ElementSignature,
                                           ((IReferenceObjectOwner)fElement).ReferencedObject.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
            }
        }

        #endregion
    }
}
