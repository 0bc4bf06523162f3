/*
 * Resolves a state element. Self-resolution may embed the referenced object's element signature,
 * and for exit states it hands this element's element signature to the parent code block as an
 * impact signature. Every input becomes a referenced signature, and a missing source is an error.
 * Contents mirror the read-access resolver without any inner signature. It derives from the base
 * resolver rather than the reference-object-owner one, so it adds the referenced object's
 * signature through its own private helper.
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
	internal class AttributedDBStateDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
		where TSource : class, ISourceElement, ISourceElementConnections<TConn>
	{
		public AttributedDBStateDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		/// <summary>
		/// Both checks run independently. A state that is both initial and exit gets the
		/// reference-object part and also becomes an impact signature of the parent. The casts to
		/// IDBState throw when the element does not implement it.
		/// </summary>
		protected override void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
		{
			if (parentFElement == null) { throw new ArgumentNullException("parentFElement"); }
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			// Membership in flow-ojects
			if (((IDBState)fElement).IsInitialState)
			{
				// Embeds the referenced object's element signature as a part of this element's
				// element signature.
				AddReferenceObjectsSignatureContents(fElement);
			}
			if (((IDBState)fElement).IsExitState)
			{
				// Only exit states propagate to the parent; a state that is neither initial nor
				// exit adds nothing in this step.
				parentFElement.AddImpactSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
			}
		}

		/// <summary>
		/// Each input connection is mapped to the functional element that drives it, and that
		/// element's element signature is recorded as referenced by this state.
		/// </summary>
		protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			var connections = fElement.SourceData.Connections;

			foreach (var parameter in connections.Inputs)
			{
				// Throws InvalidCastException if the source data is not an
				// IParameterTargetsResolver<TConn>, or if the found element is not an attributed
				// element of the same source type.
				var parameterSource = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(parameter);
				// Jump and macro resolvers skip missing or unconnected sources; a state instead
				// treats a missing source as a calculation failure. Elements implementing
				// IUnconnectedParameterBased are not filtered here and are referenced like any
				// other.
				if (parameterSource == null) throw new FunctionalSignatureCalculationException("FunctionalElement for specified input was not found");
				fElement.AddReferencedSignature(parameterSource.GetFElementFSignature(FSignatureType.ElementSignature));
			}
		}

		/// <summary>
		/// Same parts as the read-access resolver minus the data-type inner signature, so the
		/// element signature starts with the optional UDT interface part.
		/// </summary>
		protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			if (fElement is IFSignatureContentDefinable d)
			{
				d.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentIdentity, fElement));

				// in case of failsafe, we need the device-unique operand ID (Where Used Id) or the full UDT interface
				var identOwner = (IIdentOwner)fElement;
				if (identOwner.HasIdent)
				{
					if (identOwner.IdentDataAccess.IsFailSafe)
					{
						if (identOwner.IdentDataAccess.OperandType == TypeClass.TYPE_SAFETY ||
						   (identOwner.IdentDataAccess.OperandType == TypeClass.TYPE_STRUCT && identOwner.IdentDataAccess.HasUdt))
						{
							d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
						}
					}
				}
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
			}
		}

		/// <summary>
		/// Both casts sit inside the type test, so a non-definable element is skipped before the
		/// IReferenceObjectOwner cast can throw.
		/// </summary>
		private void AddReferenceObjectsSignatureContents(IFunctionalElement fElement)
		{
			if (fElement is IFSignatureContentDefinable d)
			{
				d.AddSignaturePart(FSignatureType.ElementSignature, ((IReferenceObjectOwner)fElement).ReferencedObject.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
			}
		}
	}
}
