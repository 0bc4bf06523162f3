/*
 * Computes the dependencies and signature contents for DB state functional elements by overriding
 * the hooks of the attributed base resolver. An initial state copies the element signature of its
 * referenced object into its own element signature. An exit state gives its element signature to
 * the parent code block as an impact. Each input connection must lead to a functional element,
 * whose element signature the state then references. The state's own element signature is built
 * from an optional UDT interface part, followed by identity, negation and signature-list parts.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    // Resolve special implicit dependencies for DB states
    internal class AttributedDBStateDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Creates AttributedDBStateDependencyResolver instance.
        /// </summary>
        /// <param name="feFactory">Functional element factory</param>
        /// <param name="fSignatureFactory">FSignature factory</param>
        /// <param name="fSignaturePartFactory">FSignature part factory</param>
        public AttributedDBStateDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Resolve attributed self dependency.
        /// </summary>
        /// <param name="parentFElement">Owner COFunctionalElement.</param>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
        {
            // Both arguments are required because either branch below may dereference them.
            if (parentFElement == null) throw new ArgumentNullException("parentFElement");
            if (fElement == null) throw new ArgumentNullException("fElement");

            // The hard cast throws InvalidCastException if fElement does not implement IDBState,
            // so this resolver must only be given DB state elements. The initial and exit checks
            // are independent: a state flagged as both takes both branches, and a state flagged as
            // neither adds nothing here.
            if (((IDBState)fElement).IsInitialState)
            {
                AddReferenceObjectsSignatureContents(fElement);
            }

            if (((IDBState)fElement).IsExitState)
            {
                // The impact goes onto the parent code block itself, not onto its flow element.
                parentFElement.AddImpactSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
            }
        }

        /// <summary>
        /// Resolve attributed inputs dependency.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            // Each input is resolved strictly, and none is skipped.
            if (fElement == null) throw new ArgumentNullException("fElement");

            foreach (TConn connection in fElement.SourceData.Connections.Inputs)
            {
                // The source data must implement IParameterTargetsResolver, or the cast throws.
                // The returned element must be an attributed element of the same source type.
                IAttributedFunctionalElement<TSource> srcFunctionalElement =
                    (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(connection);

                // Unlike the jump and macro resolvers, a missing source element aborts the whole
                // calculation rather than being skipped. Elements based on unconnected parameters
                // are not filtered out here.
                if (srcFunctionalElement == null)
                {
                    throw new FunctionalSignatureCalculationException(
                        "FunctionalElement for specified input was not found");
                }

                fElement.AddReferencedSignature(srcFunctionalElement.GetFElementFSignature(FSignatureType.ElementSignature));
            }
        }

        /// <summary>
        /// Define attributed signature contents.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Elements that cannot take signature parts are left unchanged without any error.
            IFSignatureContentDefinable contentDefinable = fElement as IFSignatureContentDefinable;

            if (contentDefinable != null)
            {
                // This is a hard cast, so any content-definable DB state must also be an
                // IIdentOwner.
                IIdentOwner identOwner = (IIdentOwner)fElement;
                // The && short-circuits, so IdentDataAccess is only read when HasIdent is true.
                // Only UDT-typed operands get the interface part.
                if (identOwner.HasIdent && identOwner.IdentDataAccess.OperandType == TypeClass.UDT)
                {
                    contentDefinable.AddSignaturePart(
                        FSignatureType.ElementSignature,
                        FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface,
                            fElement));
                }

                // The identity, negation and signature-list parts are added for every
                // content-definable state, after the optional UDT part.
                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue,
                        fElement));

                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty,
                        fElement));

                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList,
                        fElement));
            }
        }

        /// <summary>
        /// Adds reference object signature contents to owner flow function element.
        /// </summary>
        /// <param name="fElement">Function element.</param>
        private void AddReferenceObjectsSignatureContents(IFunctionalElement fElement)
        {
            // The element's own element signature receives the part, not the parent's flow
            // element. Non-definable elements are skipped silently.
            IFSignatureContentDefinable contentDefinable = fElement as IFSignatureContentDefinable;
            if (contentDefinable != null)
            {
                // The element must implement IReferenceObjectOwner with a non-null
                // ReferencedObject. That object's element signature is wrapped by AsPart and
                // embedded as a single part.
                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    ((IReferenceObjectOwner)fElement)
                        .ReferencedObject.GetFElementFSignature(FSignatureType.ElementSignature)
                        .AsPart());
            }
        }
    }
}
