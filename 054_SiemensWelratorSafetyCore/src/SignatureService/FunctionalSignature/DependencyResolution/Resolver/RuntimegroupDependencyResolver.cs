/*
 * Resolves a runtime group tree. ResolveChildren walks the group's sub-elements through the shared
 * IDependencyResolution, with the group as their parent. DefineSignatureContents builds the inner,
 * element, communication, module initialization and system signatures. These come from the group's
 * own property parts and from signatures of the FCommunications, FModuleInitializations,
 * GlobalReferences and SystemBlocks sub-elements. ResolveSelf hands the element signature to the
 * parent as a referenced signature.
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
    /// Dependency resolve stragety class for Runtimegroup FE's
    /// </summary>
    internal class RuntimegroupDependencyResolver : ContainerDependencyResolver
    {
        public RuntimegroupDependencyResolver(IFunctionalElementFactory feFactory,
                                              IFSignatureFactory fSignatureFactory,
                                              IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // The element signature is passed up, and it already includes the inner signature and
            // the signature list.
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;
            // All parts are skipped together when the element is not IFSignatureContentDefinable.
            // Otherwise the element must also be an IRuntimegroupFETree.
            if (null != fElementSigDef)
            {
                // The inner signature holds the runtime group property part and is then embedded
                // whole in the element signature. This puts it ahead of the signature list.
                fElementSigDef.AddSignaturePart(FSignatureType.InnerSignature,
                                                FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.RuntimegroupProperties, fElement));

                fElementSigDef.AddSignaturePart(FSignatureType.ElementSignature,
                                                fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());

                fElementSigDef.AddSignaturePart(FSignatureType.ElementSignature,
                                                FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));

                // Communication properties and communication addresses are kept as two separate
                // signatures. Each is copied as a part from the matching signature of
                // FCommunications.
                fElementSigDef.AddSignaturePart(FSignatureType.CommunicationPropertiesSignature,
                                                ((IRuntimegroupFETree)fElement).FCommunications.
                                                GetFElementFSignature(FSignatureType.CommunicationPropertiesSignature).AsPart());

                fElementSigDef.AddSignaturePart(FSignatureType.CommunicationAddressSignature,
                                                ((IRuntimegroupFETree)fElement).FCommunications.
                                                GetFElementFSignature(FSignatureType.CommunicationAddressSignature).AsPart());

                // The module initialization signature is taken from FModuleInitializations, which
                // ResolveChildren resolves first.
                fElementSigDef.AddSignaturePart(FSignatureType.ModuleInitializationSignature,
                                                ((IRuntimegroupFETree)fElement).FModuleInitializations.
                                                GetFElementFSignature(FSignatureType.ModuleInitializationSignature).AsPart());

                // The system signature combines three parts in this order: the group's system
                // properties, the global references' system signature, and the system blocks'
                // system signature. GlobalReferences and SystemBlocks need a cast to
                // IFunctionalElement.
                fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                                FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.RuntimegroupSystemProperties, fElement));

                fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                                ((IFunctionalElement)((IRuntimegroupFETree)fElement).GlobalReferences).
                                                GetFElementFSignature(FSignatureType.SystemSignature).AsPart());

                fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                                ((IFunctionalElement)((IRuntimegroupFETree)fElement).SystemBlocks).
                                                GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
            }
        }

        /// <summary>
        /// Module initializations are resolved before the ordinary children. Global references, the
        /// system blocks handler and communications are resolved after them.
        /// </summary>
        public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            dependencyResolution.ResolveElement((IContainerFunctionalElement)fElement, ((IRuntimegroupFETree)fElement).FModuleInitializations);
            base.ResolveChildren(fElement, dependencyResolution);
            dependencyResolution.ResolveElement((IContainerFunctionalElement)fElement, (IFunctionalElement)((IRuntimegroupFETree)fElement).GlobalReferences);
            // The system blocks here come from ISystemBlocksOwner.SystemBlocksHandler, while
            // DefineSignatureContents reads IRuntimegroupFETree.SystemBlocks.
            dependencyResolution.ResolveElement((IContainerFunctionalElement)fElement, ((ISystemBlocksOwner)fElement).SystemBlocksHandler);
            dependencyResolution.ResolveElement((IContainerFunctionalElement)fElement, ((IRuntimegroupFETree)fElement).FCommunications);
        }
    }
}
