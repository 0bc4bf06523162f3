/*
 * Builds an operation element's system signature from its signature list and hands it to the
 * parent. DefineSignatureContents appends one SignatureList part built from the element.
 * ResolveSelf registers the resulting system signature with the parent container as a referenced
 * signature. The class derives from ContainerDependencyResolver, and child handling comes from
 * that base class, since ResolveChildren is not overridden here.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="OperationFunctionalElement"/>.
    /// </summary>
    internal class OperationDependencyResolver : ContainerDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public OperationDependencyResolver(IFunctionalElementFactory feFactory,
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
        /// The parent receives the system signature; an operation builds no element signature of
        /// its own here.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Resolve signature part of operation functional element into parent element (Operation)
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }
        /// <summary>
        /// The system signature of an operation holds only the SignatureList part added below. The
        /// operand and operator resolvers register their own system signatures with their parent
        /// through AddReferencedSignature.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // Add sig part from child elements
            definable.AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }

        #endregion
    }
}
