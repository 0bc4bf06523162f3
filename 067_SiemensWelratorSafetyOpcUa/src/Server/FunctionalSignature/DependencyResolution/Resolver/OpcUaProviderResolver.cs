/*
 * Defines the OPC UA signature content of a provider element and later hands its signature up to
 * the parent. DefineSignatureContents gives the element its own OpcUaProvider part. ResolveSelf
 * then adds the element's OpcUa signature as one part of the parent's OpcUa signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.DependencyResolution.Resolver
{
    internal class OpcUaProviderResolver : BaseDependencyResolver
    {
        public OpcUaProviderResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Same step as for containers: a parent that does not implement
        /// IFSignatureContentDefinable makes the cast throw.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            ((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.OpcUa, fElement.GetFElementFSignature(FSignatureType.OpcUa).AsPart());
        }

        /// <summary>
        /// The part factory inherited from the base builds the part from the element itself.
        /// Because the element is converted with as, it must implement IFSignatureContentDefinable
        /// for the part to be added.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.OpcUa, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.OpcUaProvider, fElement));
        }
    }
}
