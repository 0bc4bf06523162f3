/*
 * Resolves a called-block element by handing its element signature to its base element rather than
 * to the parent. Its element signature is built from four parts in this order: the referenced
 * object's element signature, a library-block identifier (only for library calls), an identity
 * value and a signature list. The element must implement ISatelliteElement, IReferenceObjectOwner
 * and IFSignatureContentDefinable, because the methods cast to each of these.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class CalledBlockDependencyResolver : BaseDependencyResolver
	{
		//============================================================

		public CalledBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
            ISatelliteElement satelliteElement = (ISatelliteElement)fElement;
            // The signature goes to the satellite's base element, and parentFElement is not used;
            // an element that is not an ISatelliteElement fails the cast with an
            // InvalidCastException.
            satelliteElement.BaseElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

		//============================================================

		public override void DefineSignatureContents(IFunctionalElement fElement)
		{
			IFSignatureContentDefinable fSigObj = (IFSignatureContentDefinable) fElement;
			// Called first, so the referenced object's element signature comes before the parts
			// appended below.
			this.AddReferenceObjectsSignatureContents(fElement);

			// Only library-block calls get the identifier part; other called blocks go straight to
			// the identity value and the signature list.
			if (fElement is CalledLibBlockFunctionalElement)
			{
				fSigObj.AddSignaturePart(FSignatureType.ElementSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LibBlockIdentifier, fElement));
			}
			fSigObj.AddSignaturePart(FSignatureType.ElementSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
			fSigObj.AddSignaturePart(FSignatureType.ElementSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
		}

		//------------------------------------------------------------

		private void AddReferenceObjectsSignatureContents(IFunctionalElement fElement)
		{
			// Uses 'as' and silently adds nothing when the element cannot take signature parts.
			IFSignatureContentDefinable fSigObj = fElement as IFSignatureContentDefinable;
			if (fSigObj != null)
			{
				IReferenceObjectOwner parentElement = (IReferenceObjectOwner) fElement;
				fSigObj.AddSignaturePart(
					FSignatureType.ElementSignature,
					parentElement.ReferencedObject.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
			}
		}

		//============================================================
	}
}
