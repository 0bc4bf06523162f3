/*
 * Resolves a label. Its element signature becomes a referenced signature of the parent's flow
 * element. Its contents are an identity part, the identity value, the signature list and a part
 * for the elements assigned to the label. Input and output resolution are not overridden, so those
 * steps keep the base resolver's behaviour.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
	internal class AttributedLabelDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
		where TSource : class, ISourceElement, ISourceElementConnections<TConn>
	{
		public AttributedLabelDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		/// <summary>
		/// Registers on the parent's FlowFunctionalElement rather than on the parent itself; only
		/// the parent and the element are checked for null.
		/// </summary>
		protected override void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
		{
			if (parentFElement == null) { throw new ArgumentNullException("parentFElement"); }
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			// Membership in flow-ojects
			parentFElement.FlowFunctionalElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
		}

		protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			// Parts are appended as identity, identity value, signature list and then assigned
			// elements.
			if (fElement is IFSignatureContentDefinable d)
			{
				d.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentIdentity, fElement));
				// no label name as well, to allow renaming
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));

				// in case of a label any assigned jump is part of the label signature, single macro signatures are also part of the label signature, but hen using the hierarchical position id
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LabelAssignedElements, fElement));
			}
		}
	}
}
