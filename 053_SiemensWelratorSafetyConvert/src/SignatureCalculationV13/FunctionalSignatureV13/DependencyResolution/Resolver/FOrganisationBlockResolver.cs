/*
 * Resolves an organisation-block element. Toward its parent it behaves like a code block: the
 * element signature is added as a reference and the system signature is appended to the parent's
 * SystemSignature. Its children go through the inherited container traversal. The element
 * signature is its inner signature, which holds only FOBProperties, followed by a signature list.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class FOrganisationBlockResolver : ContainerDependencyResolver
	{
		//============================================================

		public FOrganisationBlockResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
			// The parent must implement IFSignatureContentDefinable, or the cast in the next
			// statement throws.
			parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
			((IFSignatureContentDefinable) parentFElement).AddSignaturePart(
				FSignatureType.SystemSignature,
				fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
		}

		//============================================================

		public override void DefineSignatureContents(IFunctionalElement fElement)
		{
			IFSignatureContentDefinable fSigObj = fElement as IFSignatureContentDefinable;
			// An element that cannot take signature parts silently gets none.
			if (fSigObj != null)
			{
				fSigObj.AddSignaturePart(FSignatureType.InnerSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.FOBProperties, fElement));
				// The inner signature is filled on the previous line before it is wrapped here.
				fSigObj.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());
				fSigObj.AddSignaturePart(FSignatureType.ElementSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
			}
		}

		//============================================================
	}
}
