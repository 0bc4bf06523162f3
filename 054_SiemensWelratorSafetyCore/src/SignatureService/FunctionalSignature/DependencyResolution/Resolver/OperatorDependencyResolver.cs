/*
 * Handles operator elements. DefineSignatureContents adds an operator part to the operator's
 * system signature. ResolveSelf passes that system signature to the parent as a referenced
 * signature. The resolver derives from BaseDependencyResolver, not ContainerDependencyResolver,
 * and adds no signature list part.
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
    /// Dependency resolve stragety class for Operator FE's
    /// </summary>
    internal class OperatorDependencyResolver : BaseDependencyResolver
    {
        public OperatorDependencyResolver(IFunctionalElementFactory feFactory,
                                          IFSignatureFactory fSignatureFactory,
                                          IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        /// <summary>
        /// The operator's system signature joins the parent's referenced signatures. The parent
        /// only needs to implement IContainerFunctionalElement.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // The result of the as-cast is used without a null check, so operator elements have to
            // implement IFSignatureContentDefinable before their operator part is added.
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;

            //reduced signature part
            fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                            FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.Operator, fElement));
        }
    }
}
