/*
 * Handles label functional elements. The label's element signature is referenced by the flow
 * element of the parent code block. Its content is made of identity, signature-list and
 * assigned-element parts. Inputs, outputs and in-outs are not overridden here, so for those steps
 * the label relies on the base resolver.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// A label resolver adds its signature to the flow element of the parent code block and fills
    /// its own element signature. It derives directly from the base resolver, not from the
    /// reference-object-owner resolver.
    /// </summary>
    internal class AttributedLabelDependencyResolver<TSource, TConn>: AttributedBaseDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Passes all three factories to the base resolver. FSignaturePartFactory, which is used
        /// below, is taken from there.
        /// </summary>
        public AttributedLabelDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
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
            if (parentFElement == null) throw new ArgumentNullException("parentFElement");
            if (fElement == null) throw new ArgumentNullException("fElement");

            // The reference is added to the parent's FlowFunctionalElement, not to the parent
            // itself, so that flow element must be non-null.
            parentFElement.FlowFunctionalElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        /// <summary>
        /// Define attributed signature contents.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Labels that cannot take signature parts are left unchanged.
            IFSignatureContentDefinable contentDefinable = fElement as IFSignatureContentDefinable;

            if (contentDefinable != null)
            {
                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue,
                        fElement));

                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList,
                        fElement));

                // This part, added last, is built from the elements assigned to the label by the
                // part factory. A label whose assigned elements change therefore gets a different
                // signature.
                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LabelAssignedElements,
                        fElement));
            }
        }
    }
}
