/*
 * Resolves a macro in both directions. Each connected input's element signature is referenced by
 * the macro, and the macro's own element signature is referenced by each element connected to its
 * outputs and in-outs. Its contents are two identity parts, the identity value placed in the
 * Identificator signature, the negation property and the signature list. Outputs and in-outs share
 * ResolveAsOutputs, which a subclass can override.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
	internal class AttributedMacroDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
		where TSource : class, ISourceElement, ISourceElementConnections<TConn>
	{
		public AttributedMacroDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			var connections = fElement.SourceData.Connections;

			// Each input's driving element is looked up, and its element signature is recorded as
			// referenced by this macro.
			foreach (var parameter in connections.Inputs)
			{
				var parameterSource = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(parameter);
				// Missing sources and elements implementing IUnconnectedParameterBased are skipped
				// rather than treated as errors.
				if (parameterSource == null || parameterSource is IUnconnectedParameterBased) continue;

				fElement.AddReferencedSignature(parameterSource.GetFElementFSignature(FSignatureType.ElementSignature));
			}
		}

		/// <summary>
		/// Outputs are handled before in-outs. Both push this macro's signature into the connected
		/// targets instead of pulling their signatures in.
		/// </summary>
		protected override void AttributedResolveOutputs(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement == null) { throw new ArgumentNullException("fElement"); }

			var connections = fElement.SourceData.Connections;

			ResolveAsOutputs(fElement, connections.Outputs, BlockInterfaceSectionEnum.Output);
			ResolveAsOutputs(fElement, connections.InOuts, BlockInterfaceSectionEnum.InOut);
		}

		/// <summary>
		/// Unlike the other resolvers here, there is no null check. A null element fails the type
		/// test, and nothing is added.
		/// </summary>
		protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
		{
			if (fElement is IFSignatureContentDefinable d)
			{
				d.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.MacroFunctionalSignature, fElement));
				d.AddIdentityPart(IdentityType.SystemIdentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.MacroVersionGuid, fElement));

				// The identity value goes into the Identificator signature instead of the element
				// signature, so it is not part of the signature that outputs propagate.
				d.AddSignaturePart(FSignatureType.Identificator, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
				d.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
			}
		}


		/// <summary>
		/// The section value is passed along so an override can tell the Output call from the InOut
		/// call.
		/// </summary>
		protected virtual void ResolveAsOutputs(IAttributedFunctionalElement<TSource> fElement, IEnumerable<TConn> parameters, BlockInterfaceSectionEnum blockInterfaceSectionEnum)
		{
			foreach (var parameter in parameters)
			{
				// Throws InvalidCastException if the source data is not an
				// IParameterTargetsResolver<TConn>, or if the found element is not an attributed
				// element of the same source type.
				var parameterTarget = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(parameter);
				if (parameterTarget == null || parameterTarget is IUnconnectedParameterBased)
					continue;

				// The direction is reversed compared with input resolution: the target receives
				// this macro's element signature.
				parameterTarget.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
			}
		}
	}
}
