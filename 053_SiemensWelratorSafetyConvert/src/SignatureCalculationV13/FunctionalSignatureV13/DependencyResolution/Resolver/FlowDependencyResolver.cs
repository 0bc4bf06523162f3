/*
 * Treats a flow element as a leaf whose element signature is just its signature list, and passes
 * that signature to the parent as a reference. CodeBlockDependencyResolver.ResolveFlow hands in a
 * code block's flow element with the block as parent.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class FlowDependencyResolver : BaseDependencyResolver
	{
		//============================================================

		public FlowDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
			// The flow element contributes only its element signature to the parent, and nothing
			// to the system signature.
			parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
		}
		//============================================================

		public override void DefineSignatureContents(IFunctionalElement fElement)
		{
			// The 'as' result is used without a check, so the element must implement
			// IFSignatureContentDefinable.
			IFSignatureContentDefinable fSigObj = fElement as IFSignatureContentDefinable;
			fSigObj.AddSignaturePart(FSignatureType.ElementSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
		}

		//============================================================
	}
}
