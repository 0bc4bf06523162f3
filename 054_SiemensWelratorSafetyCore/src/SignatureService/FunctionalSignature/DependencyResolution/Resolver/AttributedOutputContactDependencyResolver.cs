/*
 * Resolves dependencies and signature contents for output-contact elements of the attributed
 * source model; the attributed factory maps both OutputLocal and OutputRef to it. Resolving self
 * hands the element's element signature to the enclosing code block as an impact signature, and
 * resolving inputs adds the element signature of every connected input element as a referenced
 * signature. When contents are defined, the inherited DefineSignatureContents first adds the
 * referenced object's element signature and then calls the override here. That override adds the
 * functional identity, an optional UDT-interface part, the negation property and the signature
 * list, in that order.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Source;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.DBRead;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FEConObjectModel.DBRead;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.OutputContact;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FEConObjectModel.OutputContact;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.ReferenceObjectOwner;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.Substitute;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using TypeSystem = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    ///   Resolves contact output dependencies.
    /// </summary>
    internal class AttributedOutputContactDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        public AttributedOutputContactDependencyResolver(IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Both arguments are checked before use, so a missing parent throws ArgumentNullException
        /// instead of the impact signature silently going unrecorded.
        /// </summary>
        protected override void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement,
            IAttributedFunctionalElement<TSource> fElement)
        {
            if (parentFElement == null)
            {
                throw new ArgumentNullException("parentFElement");
            }
            if (fElement == null)
            {
                throw new ArgumentNullException("fElement");
            }
            parentFElement.AddImpactSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null)
            {
                throw new ArgumentNullException("fElement");
            }

            // For each input connection, the source data itself resolves the connected functional
            // element, so the source must implement IParameterTargetsResolver<TConn> or the cast
            // throws InvalidCastException. An element with no inputs gets no referenced signatures
            // from this loop.
            foreach (TConn input in fElement.SourceData.Connections.Inputs)
            {
                var inFElement = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(input);
                // One input whose element cannot be resolved aborts the whole calculation with
                // FunctionalSignatureCalculationException rather than skipping just that input.
                if (inFElement == null)
                {
                    throw new FunctionalSignatureCalculationException("FunctionalElement for specified input was not found");
                }
                fElement.AddReferencedSignature(inFElement.GetFElementFSignature(FSignatureType.ElementSignature));
            }
        }

        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            var localFElement = fElement as IFSignatureContentDefinable;
            // Elements that do not implement IFSignatureContentDefinable get no parts here, and
            // the same check in the inherited reference-object step adds nothing for them either.
            if (localFElement != null)
            {
                //functional identity
                localFElement.AddIdentityPart(IdentityType.Functionaldentity,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentIdentity, fElement));
                // element signature
                var identOwner = (IIdentOwner)fElement;
                // The UDT-interface part is added only for a fail-safe ident. Because && binds
                // tighter than ||, the inner test reads UDT or (SREF and HasUdt): a fail-safe UDT
                // operand qualifies, an SREF operand qualifies only when HasUdt is true, and any
                // other type class adds nothing. The IIdentOwner cast just above throws
                // InvalidCastException for an element without that interface.
                if (identOwner.HasIdent && identOwner.IdentDataAccess.IsFailSafe)
                {
                    if (identOwner.IdentDataAccess.OperandType == TypeSystem.TypeClass.UDT || 
                        identOwner.IdentDataAccess.OperandType == TypeSystem.TypeClass.SREF && identOwner.IdentDataAccess.HasUdt)
                    {
                        localFElement.AddSignaturePart(FSignatureType.ElementSignature,
                            FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
                    }
                }
                // Negation and signature-list parts are added for every content-definable element,
                // whether or not the UDT part was added.
                localFElement.AddSignaturePart(FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
                localFElement.AddSignaturePart(FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
            }
        }
    }
}
