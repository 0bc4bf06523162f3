/*
 * Resolves code-block elements. Children are resolved in a fixed order: interface references, then
 * the flow element, then the container children through the base class. The block then passes its
 * element signature to its parent and appends its system signature to the parent's
 * SystemSignature. DefineSignatureContents builds its signatures in layers: an impact-list inner
 * part, an interface outer part, an element signature made from inner, outer and a signature list,
 * a block-type signature made from that element signature plus the dedicated reference handler's
 * identifier signature, and finally a propagation part in the system signature.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class CodeBlockDependencyResolver : ContainerDependencyResolver
	{
		//============================================================

		public CodeBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
			// The parent must also implement IFSignatureContentDefinable, or the cast in the next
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
			if (fSigObj != null)
			{
				fSigObj.AddSignaturePart(FSignatureType.InnerSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ImpactList, fElement));
				fSigObj.AddSignaturePart(FSignatureType.OuterSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.Interface, fElement));

				// The inner and outer parts are added just above, so both signatures are filled
				// before they are wrapped into the element signature here.
				fSigObj.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());
				fSigObj.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.OuterSignature).AsPart());
				fSigObj.AddSignaturePart(FSignatureType.ElementSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));

				ICodeBlockFunctionalElement codeBlockFunctionalElement = (ICodeBlockFunctionalElement)fElement;
				// The block-type signature starts from the element signature completed above and
				// is then joined with the identifier signature of the block's dedicated reference
				// handler.
				fSigObj.AddSignaturePart(FSignatureType.BlockTypeSignature, fElement.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
				fSigObj.AddSignaturePart(
					FSignatureType.BlockTypeSignature,
					codeBlockFunctionalElement.DedicatedReferenceHandler.GetFElementFSignature(FSignatureType.IdentifierSignature).AsPart());
				fSigObj.AddSignaturePart(FSignatureType.SystemSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.PropagationSignature, fElement));
			}
		}

		//============================================================

		public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
		{
			ICodeBlockFunctionalElement fEBlock = (ICodeBlockFunctionalElement) fElement;

			// Interface references resolve before the flow, and the base call for the container
			// children comes last.
			this.ResolveInterfaceRefs(fEBlock, dependencyResolution);
			this.ResolveFlow(fEBlock, dependencyResolution);
			base.ResolveChildren(fElement, dependencyResolution);
		}

		private void ResolveInterfaceRefs(ICodeBlockFunctionalElement fElement, IDependencyResolution dependencyResolution)
		{
			// Enumeration is skipped when the block has no interface references; otherwise each
			// reference is resolved with the block as its parent.
			if (fElement.HasInterfaceRefs)
			{
				foreach (IFunctionalElement fE in fElement.InterfaceRefsEnumerable)
				{
					dependencyResolution.ResolveElement(fElement, fE);
				}
			}
		}

		private void ResolveFlow(ICodeBlockFunctionalElement fElement, IDependencyResolution dependencyResolution)
		{
			// The flow element is resolved on every call, with no null check.
			dependencyResolution.ResolveElement(fElement, fElement.FlowFunctionalElement);
		}

		//============================================================
	}
}
