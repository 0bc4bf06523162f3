/*
 * Feeds a child element's OPC UA functional signature into its container parent's signature, so
 * the container's OPC UA signature also covers that child. The three factories are only handed on
 * to the container resolver base.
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
    internal class OpcUaProviderContainerResolver : ContainerDependencyResolver
    {
        public OpcUaProviderContainerResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// The parent must implement IFSignatureContentDefinable, or the direct cast throws
        /// InvalidCastException. The child's OpcUa signature is wrapped with AsPart and added under
        /// the OpcUa type, so that signature has to exist before this runs.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            ((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.OpcUa, fElement.GetFElementFSignature(FSignatureType.OpcUa).AsPart());
        }
    }
}
