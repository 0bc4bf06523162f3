/*
 * Merges a dedicated reference handler into its parent. When the parent is itself a reference
 * handler, each referenced element is copied up and the parent references this handler's position
 * signature. Both the position signature and the identifier signature come from
 * ReferenceResolution parts, told apart by the extra part type passed to the factory; the position
 * signature is built only when a parent reference handler exists.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class DedicatedReferencesDependencyResolver : BaseDependencyResolver
	{
		//============================================================

		public DedicatedReferencesDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
			IReferenceHandler refHandlerParentFE = parentFElement as IReferenceHandler;

			// When the parent is not a reference handler, nothing is added at all, not even the
			// position signature.
			if (refHandlerParentFE != null)
			{
				// The element itself must be an IReferenceHandler; each of its referenced elements
				// is added to the parent one by one.
				foreach(IFunctionalElement innerFE in ((IReferenceHandler) fElement).ReferencedElements)
				{
					refHandlerParentFE.AddReferencedElement(innerFE);
				}

                parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.PositionSignature));
			}
		}

		//============================================================

		public override void DefineSignatureContents(IFunctionalElement fElement)
		{
			IFSignatureContentDefinable fSigObj = fElement as IFSignatureContentDefinable;
			if (fSigObj  != null)
			{
				IReferenceHandler refHandler = (IReferenceHandler) fElement;
				// A handler with no parent handler gets no position part from this method.
				if (refHandler.ParentReferenceHandler != null)
				{
					fSigObj.AddSignaturePart(FSignatureType.PositionSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution, fElement, FSignaturePartType.ParentRefPosition));
				}
				// CodeBlockDependencyResolver reads this identifier signature from a block's
				// dedicated reference handler to build the block-type signature.
				fSigObj.AddSignaturePart(FSignatureType.IdentifierSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ReferenceResolution, fElement, FSignaturePartType.IdentityValue));
			}
		}
		//============================================================
	}
}
