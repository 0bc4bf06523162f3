/*
 * Handles jump functional elements. The jump's element signature is referenced by its parent code
 * block. The jump in turn references the element signatures of its connected inputs, skipping
 * inputs that resolve to nothing or to unconnected-parameter elements. Its contents are built in
 * two levels: jump properties go into an inner signature, and that inner signature is embedded,
 * together with a signature list, in the element signature.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    // Resolve special impacts for Jump
    internal class AttributedJumpDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Creates AttributedJumpDependencyResolver instance.
        /// </summary>
        /// <param name="feFactory">Functional element factory</param>
        /// <param name="fSignatureFactory">FSignature factory</param>
        /// <param name="fSignaturePartFactory">FSignature part factory</param>
        public AttributedJumpDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory,
            IFSignaturePartFactory fSignaturePartFactory)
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
            // Both arguments are dereferenced, so null is rejected up front.
            if (parentFElement == null) throw new ArgumentNullException("parentFElement");
            if (fElement == null) throw new ArgumentNullException("fElement");

            // The reference is added to the parent code block directly, whereas the label resolver
            // adds it to the parent's flow element.
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        /// <summary>
        /// Resolve attributed inputs dependency.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Inputs are resolved leniently, unlike the DB state and output contact resolvers,
            // which throw when an input cannot be resolved.
            foreach (TConn connection in fElement.SourceData.Connections.Inputs)
            {
                // The source data must implement IParameterTargetsResolver, or the cast throws
                // InvalidCastException.
                IAttributedFunctionalElement<TSource> srcFunctionalElement =
                    (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(connection);

                // A null result, or an element standing for an unconnected parameter, contributes
                // nothing. Such inputs are skipped rather than treated as errors.
                if (srcFunctionalElement != null && !(srcFunctionalElement is IUnconnectedParameterBased))
                {
                    fElement.AddReferencedSignature(srcFunctionalElement.GetFElementFSignature(FSignatureType.ElementSignature));
                }
            }
        }

        /// <summary>
        /// Define attributed signature contents.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Elements that cannot take parts are left unchanged.
            IFSignatureContentDefinable contentDefinable = fElement as IFSignatureContentDefinable;

            if (contentDefinable != null)
            {
                // The jump properties go into the inner signature first, so that they are present
                // before the inner signature is embedded in the next step.
                contentDefinable.AddSignaturePart(
                    FSignatureType.InnerSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.JumpProperties,
                        fElement));

                // The jump's own inner signature is wrapped by AsPart and becomes one part of its
                // element signature.
                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    fElement.GetFElementFSignature(FSignatureType.InnerSignature)
                        .AsPart());

                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList,
                        fElement));
            }
        }
    }
}
