/*
 * Resolves a data block as a leaf. Its element signature consists of a single interface part, and
 * ResolveSelf adds that signature to the parent's referenced signatures; no children are resolved
 * here.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class DataBlockDependencyResolver : BaseDependencyResolver
	{
		//============================================================

		public DataBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
			// Only the element signature is passed up; unlike code blocks, no system signature
			// reaches the parent.
			parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
		}

		//============================================================

		public override void DefineSignatureContents(IFunctionalElement fElement)
		{
			IFSignatureContentDefinable fSigObj = fElement as IFSignatureContentDefinable;
			// The 'as' result is used without a check, so an element lacking
			// IFSignatureContentDefinable causes a NullReferenceException.
			fSigObj.AddSignaturePart(FSignatureType.ElementSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.Interface, fElement));
		}

		//============================================================
	}
}
