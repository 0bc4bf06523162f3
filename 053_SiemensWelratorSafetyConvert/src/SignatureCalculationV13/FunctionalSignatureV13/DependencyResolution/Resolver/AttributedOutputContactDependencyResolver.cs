/*
 * Handles output-contact functional elements. Every output contact gives its element signature to
 * the parent code block as an impact. Every input connection must resolve to a functional element,
 * and the contact references that element's element signature. Its element signature holds an
 * optional UDT interface part, then negation and signature-list parts.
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
    /// <summary>
    /// Derives from the reference-object-owner resolver but overrides the self, input and content
    /// steps.
    /// </summary>
    internal class AttributedOutputContactDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Creates AttributedOutputContactDependencyResolver instance.
        /// </summary>
        /// <param name="feFactory">Functional element factory</param>
        /// <param name="fSignatureFactory">FSignature factory</param>
        /// <param name="fSignaturePartFactory">FSignature part factory</param>
        public AttributedOutputContactDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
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
            // Both arguments are used, so null is rejected before anything is added.
            if (parentFElement == null) throw new ArgumentNullException("parentFElement");
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Unlike the DB state resolver, which does this only for exit states, an output
            // contact always registers itself as an impact of its parent code block.
            parentFElement.AddImpactSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        /// <summary>
        /// Resolve attributed inputs dependency.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Each input is resolved strictly, as in the DB state resolver.
            foreach (TConn connection in fElement.SourceData.Connections.Inputs)
            {
                IAttributedFunctionalElement<TSource> srcFunctionalElement =
                    (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(connection);

                // A missing source element stops the calculation with
                // FunctionalSignatureCalculationException. Unconnected-parameter elements are not
                // filtered out.
                if (srcFunctionalElement == null)
                {
                    throw new FunctionalSignatureCalculationException(
                        "FunctionalElement for specified input was not found");
                }

                // The element signature of the source feeding the contact is added to the
                // contact's referenced signatures.
                fElement.AddReferencedSignature(srcFunctionalElement.GetFElementFSignature(FSignatureType.ElementSignature));
            }
        }

        /// <summary>
        /// Define attributed signature contents.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            // No null guard here. A null fElement yields a null contentDefinable, so nothing is
            // added.
            IFSignatureContentDefinable contentDefinable = fElement as IFSignatureContentDefinable;

            if (contentDefinable != null)
            {
                // The operand type comes straight from the source data's ident access, without the
                // IIdentOwner cast and HasIdent test that the input-contact resolver uses.
                // SourceData must therefore supply IdentDataAccess.
                if (fElement.SourceData.IdentDataAccess.OperandType == TypeClass.UDT)
                {
                    contentDefinable.AddSignaturePart(
                        FSignatureType.ElementSignature,
                        FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface,
                            fElement));
                }

                // Negation and signature-list parts are always added, after any UDT part. There is
                // no identity-value part.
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
    }
}
