/*
 * Resolves a jump. Its element signature is registered as a referenced signature of the parent
 * code block, and the element signatures of its connected inputs become referenced signatures of
 * the jump. Its contents use the same two identity parts as the macro resolver. They also include
 * an inner signature of jump properties, which is embedded into the element signature ahead of the
 * signature list.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
	internal class AttributedJumpDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
		where TSource : class, ISourceElement, ISourceElementConnections<TConn>
	{
		public AttributedJumpDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		/// <summary>
		/// Adds the signature to the parent itself, not to the parent's flow element as the label
		/// resolver does.
		/// </summary>
		protected override void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
		{
			if (parentFElement == null) { throw new ArgumentNullException("parentFElement"); }
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
		}

		protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			var connections = fElement.SourceData.Connections;

			foreach (var parameter in connections.Inputs)
			{
				var parameterSource = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(parameter);
				// A parameter with no resolved element, or whose element implements
				// IUnconnectedParameterBased, is skipped. An open input therefore leaves no
				// reference, whereas the state resolver throws in that case.
				if (parameterSource == null || parameterSource is IUnconnectedParameterBased) continue;

				fElement.AddReferencedSignature(parameterSource.GetFElementFSignature(FSignatureType.ElementSignature));
			}
		}

		/// <summary>
		/// There is no IIdentOwner cast here, so a jump never carries the fail-safe UDT interface
		/// part.
		/// </summary>
		protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			if (fElement is IFSignatureContentDefinable d)
			{
				// Macro specific signature
				d.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.MacroFunctionalSignature, fElement));
				// Two identity parts are set: the functional identity and a system identity.
				d.AddIdentityPart(IdentityType.SystemIdentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.MacroVersionGuid, fElement));

				// The inner signature must hold the jump properties before it is read back and
				// embedded as a part of the element signature.
				d.AddSignaturePart(FSignatureType.InnerSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.JumpProperties, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());

				// The signature list is added last, after the embedded inner signature.
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
			}
		}
	}
}
