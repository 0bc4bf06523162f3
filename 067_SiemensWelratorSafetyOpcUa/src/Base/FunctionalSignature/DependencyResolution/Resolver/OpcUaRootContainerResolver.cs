/*
 * Resolves a child element into an OPC UA root container by adding two signature parts to the
 * container: the child's Methodology signature, and a Folding part built from the container's own
 * Methodology signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.DependencyResolution.Resolver
{
	internal class OpcUaRootContainerResolver : ContainerDependencyResolver
	{
		/// <summary>
		/// All three factories go straight to the base resolver.
		/// </summary>
		public OpcUaRootContainerResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		/// <summary>
		/// The container's Methodology signature is read only after the child's part has been added
		/// to it. The container must implement both IFSignatureContentDefinable and
		/// IFunctionalElement, or the casts throw InvalidCastException.
		/// </summary>
		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
			((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.Methodology, fElement.GetFElementFSignature(FSignatureType.Methodology).AsPart());
			((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.Folding, ((IFunctionalElement)parentFElement).GetFElementFSignature(FSignatureType.Methodology).AsPart());
		}
	}
}
