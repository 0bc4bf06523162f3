/*
 * Makes an operand element's system signature from its operand data and passes that signature to
 * the parent. DefineSignatureContents appends a single OperandData part built from the element.
 * ResolveSelf registers the element's system signature with the parent container as a referenced
 * signature. Like the operator resolver, it derives from BaseDependencyResolver rather than
 * ContainerDependencyResolver.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="OperandFunctionalElement"/>.
    /// </summary>
    internal class OperandDependencyResolver : BaseDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public OperandDependencyResolver(IFunctionalElementFactory feFactory,
                                         IFSignatureFactory fSignatureFactory,
                                         IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory,
                   fSignatureFactory,
                   fSignaturePartFactory)
        {
            // INTENTIONALLY LEFT EMPTY
        }

        #endregion

        #region Methods

        /// <summary>
        /// The system signature filled by DefineSignatureContents is what the parent receives; no
        /// other signature type of the operand is passed on.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Resolve signature part of operand functional element into parent element (Operation)
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }
        /// <summary>
        /// Only the system signature gets content; no element or identifier signature is built for
        /// an operand here.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement. Null possible if cause in fElement.
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // One OperandData part is appended, built from the operand element itself with no
            // extra arguments.
            definable.AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.OperandData, fElement));
        }

        #endregion
    }
}
