using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="RuntimegroupFunctionalElement"/>.
    /// </summary>
    internal class RuntimegroupDependencyResolver : ContainerDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public RuntimegroupDependencyResolver(IFunctionalElementFactory feFactory,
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
        /// Only the element signature goes to the parent. Global references and system blocks are
        /// covered by the system signature, which is filled separately.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Resolve signature part of runtimegroup functional element into parent elements of runtimegroup: usually code operation functional element of type '01_CODE_REFS'
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement. Null possible if cause in fElement.
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // An element that does not implement IFSignatureContentDefinable gets no parts, and
            // all its signatures stay empty.
            if (definable != null)
            {
                // The runtimegroup properties are kept in the inner signature, which is added to
                // the element signature on the next line and must have its part first.
                definable.AddSignaturePart(FSignatureType.InnerSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.RuntimegroupProperties, fElement));
                definable.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());
                // The element signature follows the properties and then the children.
                definable.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
                // The global references and the system blocks go only into the system signature,
                // not into the element signature passed to the parent.
                definable.AddSignaturePart(FSignatureType.SystemSignature, ((IFunctionalElement)((IRuntimegroupFETree)fElement).GlobalReferences).GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
                definable.AddSignaturePart(FSignatureType.SystemSignature, ((IFunctionalElement)((IRuntimegroupFETree)fElement).SystemBlocks).GetFElementFSignature(FSignatureType.SystemSignature).AsPart());

                // Impacts of the runtimegroup does not need to be added to signature because Impacts are considered in position element signatures of
                // used global DBs because we can not be sure that every Impact of the Runtimegroup uses a global DB in its input.
                // Example: Technologic block with no inputs and no outputs will destroy the change detection if Impact is supressed here.
            }
        }
        /// <summary>
        /// The children come first through the base class. Then the global references and the
        /// system blocks are resolved, with the runtimegroup as their parent.
        /// </summary>
        public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            // Resolve also the child global references list and system blocks
            base.ResolveChildren(fElement, dependencyResolution);
            // The global references resolver then adds its element signature as a referenced
            // signature of this runtimegroup.
            dependencyResolution.ResolveElement((IContainerFunctionalElement)fElement, (IFunctionalElement)((IRuntimegroupFETree)fElement).GlobalReferences);
            dependencyResolution.ResolveElement((IContainerFunctionalElement)fElement, ((ISystemBlocksOwner)fElement).SystemBlocksHandler);
        }

        #endregion
    }
}
