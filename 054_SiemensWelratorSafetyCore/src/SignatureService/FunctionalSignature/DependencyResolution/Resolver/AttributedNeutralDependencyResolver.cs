/*
 * Overrides every resolution step and the content definition with empty bodies. An element handled
 * here adds nothing to its parent, references no inputs, in-outs or outputs, and gets no signature
 * parts. No argument is checked, so a null element passes through each step without an exception.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
	internal class AttributedNeutralDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
		where TSource : class, ISourceElement, ISourceElementConnections<TConn>
	{
		public AttributedNeutralDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		/// <summary>
		/// Unlike the input contact resolver, which empties only self-resolution and
		/// content-relevant steps, every step is empty here.
		/// </summary>
		protected override void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
		{
		}

		protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
		{
		}

		/// <summary>
		/// This step takes no element, unlike the others, and is likewise left empty.
		/// </summary>
		protected override void AttributedResolveInOuts()
		{
		}

		protected override void AttributedResolveOutputs(IAttributedFunctionalElement<TSource> fElement)
		{
		}

		/// <summary>
		/// No identity or signature parts are added, so this element defines no contents of its
		/// own.
		/// </summary>
		protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
		{
		}
	}
}
