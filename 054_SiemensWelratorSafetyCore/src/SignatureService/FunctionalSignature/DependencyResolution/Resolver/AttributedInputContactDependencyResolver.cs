/*
 * Defines the signature of an element that neither adds itself to the parent nor references its
 * inputs. Self-resolution is empty, and input resolution only checks for null. Its contents are an
 * identity part, an optional UDT interface part for fail-safe operands, the negation property and
 * the signature list. Unlike the read-access and state resolvers, it adds no identity-value part,
 * so that value does not enter its element signature.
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
	internal class AttributedInputContactDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
		where TSource : class, ISourceElement, ISourceElementConnections<TConn>
	{
		public AttributedInputContactDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		/// <summary>
		/// The override has an empty body and does not call the base, so the parent code block
		/// receives nothing from this element in this step.
		/// </summary>
		protected override void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
		{
		}

		/// <summary>
		/// Rejects null only; no input connection becomes a referenced signature.
		/// </summary>
		protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			var connections = fElement.SourceData.Connections;
		}

		protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			// An element that is not content-definable silently gets no contents.
			if (fElement is IFSignatureContentDefinable d)
			{
				d.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentIdentity, fElement));

				// in case of failsafe, we need the device-unique operand ID (Where Used Id) or the full UDT interface
				var identOwner = (IIdentOwner)fElement;
				if (identOwner.HasIdent)
				{
					if (identOwner.IdentDataAccess.IsFailSafe)
					{
						// Example: a fail-safe TYPE_SAFETY operand adds the UDT interface part,
						// while a non-fail-safe operand of any type does not.
						if (identOwner.IdentDataAccess.OperandType == TypeClass.TYPE_SAFETY ||
						   (identOwner.IdentDataAccess.OperandType == TypeClass.TYPE_STRUCT && identOwner.IdentDataAccess.HasUdt))
						{
							d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
						}
					}
				}
				// With no identity value, the element signature consists only of the optional UDT
				// interface, negation and signature list.
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
			}
		}
	}
}
