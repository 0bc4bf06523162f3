/*
 * Defines the functional signature of an element that takes part in reference-object resolution
 * but does not reference its inputs. Signature contents are added in a fixed order. An identity
 * part comes first. Next is an inner signature that holds only the data type, which is then
 * embedded as the first element-signature part. After it come an optional UDT interface part for
 * fail-safe operands, the identity value, the negation property and the signature list.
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
	internal class AttributedDBReadAccessDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
		where TSource : class, ISourceElement, ISourceElementConnections<TConn>
	{
		public AttributedDBReadAccessDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		/// <summary>
		/// Only rejects a null element. No input connection becomes a referenced signature, unlike
		/// the state, jump and macro resolvers, which loop over the inputs.
		/// </summary>
		protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			var connections = fElement.SourceData.Connections;
		}

		/// <summary>
		/// The inner signature is filled with its data-type part before it is read back and
		/// embedded into the element signature. The embedded part relies on the inner signature
		/// already holding that part.
		/// </summary>
		protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			// An element that does not implement IFSignatureContentDefinable gets no contents at
			// all, and no exception is raised.
			if (fElement is IFSignatureContentDefinable d)
			{
				d.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentIdentity, fElement));

				// without the DB Number!
				d.AddSignaturePart(FSignatureType.InnerSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.DataType, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());

				// in case of failsafe, we need the device-unique operand ID (Where Used Id) or the full UDT interface
				var identOwner = (IIdentOwner)fElement;
				if (identOwner.HasIdent)
				{
					if (identOwner.IdentDataAccess.IsFailSafe)
					{
						// The UDT interface part is added only when an ident exists, the access is
						// fail-safe, and the operand is either TYPE_SAFETY or a TYPE_STRUCT that
						// has a UDT. For example, a fail-safe TYPE_STRUCT without a UDT gets no
						// interface part.
						if (identOwner.IdentDataAccess.OperandType == TypeClass.TYPE_SAFETY ||
						   (identOwner.IdentDataAccess.OperandType == TypeClass.TYPE_STRUCT && identOwner.IdentDataAccess.HasUdt))
						{
							d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
						}
					}
				}

				// Resulting element-signature order: embedded inner signature, optional UDT
				// interface, identity value, negation, signature list.
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
			}
		}
	}
}
