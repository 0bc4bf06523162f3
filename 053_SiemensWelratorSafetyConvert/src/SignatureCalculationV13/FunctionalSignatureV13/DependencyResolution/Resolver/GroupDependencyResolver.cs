/*
 * Builds the system signature of a group element from its signature list and passes that signature
 * up to the parent container. DefineSignatureContents adds one SignatureList part to the system
 * signature. ResolveSelf registers that same system signature with the parent as a referenced
 * signature. Unlike the global references resolver, which hands over an element signature, this
 * resolver works only with the system signature.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="GroupFunctionalElement"/>.
    /// </summary>
    internal class GroupDependencyResolver : ContainerDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public GroupDependencyResolver(IFunctionalElementFactory feFactory,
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
        /// The parent receives the system signature, the one that DefineSignatureContents fills,
        /// and no element signature.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Resolve signature part of GroupFunctionalElement into parent (Runtimegroup or Group of Operations)
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }
        /// <summary>
        /// No signature type other than the system signature is given content for a group here.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement.
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // This SignatureList part, built from the group element itself, is the only content
            // added to the group's system signature.
            definable.AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }

        #endregion
    }
}
