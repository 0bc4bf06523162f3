/*
 * Two resolvers feed OPC UA consumer elements into functional signature calculation. The consumer
 * resolver gives an element one fixed-string AdditionalProperties part. Both resolvers'
 * ResolveSelf wrap the child's AdditionalProperties signature as a part and add it to the parent
 * under the same type. The container resolver does not override DefineSignatureContents, so the
 * base container behaviour defines its content.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver for a consumer element whose own signature content is a single fixed-string part.
    /// </summary>
    internal class OpcUaConsumerResolver : BaseDependencyResolver
    {
        public OpcUaConsumerResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if the parent does not implement
        /// IFSignatureContentDefinable.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            ((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.AdditionalProperties, fElement.GetFElementFSignature(FSignatureType.AdditionalProperties).AsPart());
        }

        /// <summary>
        /// The as-cast yields null for an element that does not implement the interface, so the
        /// call then throws NullReferenceException.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.AdditionalProperties, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.FixedString, fElement));
        }
    }

    internal class OpcUaConsumerContainerResolver : ContainerDependencyResolver
    {
        public OpcUaConsumerContainerResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Same propagation as the consumer resolver.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            ((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.AdditionalProperties, fElement.GetFElementFSignature(FSignatureType.AdditionalProperties).AsPart());
        }
    }
}
