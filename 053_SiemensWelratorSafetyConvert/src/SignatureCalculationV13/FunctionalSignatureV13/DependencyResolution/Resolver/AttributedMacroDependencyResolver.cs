/*
 * Handles macro or function-call functional elements. Each connected input makes the macro
 * reference that input's element signature. For each connected output and in-out, the direction is
 * reversed: the connected target element references the macro's element signature. Null results
 * and unconnected-parameter elements are skipped in both directions. The identity value goes into
 * the separate Identificator signature, while negation and signature-list parts form the element
 * signature.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    // Resolve special impacts for all of functions
    internal class AttributedMacroDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Creates AttributedMacroDependencyResolver instance.
        /// </summary>
        /// <param name="feFactory">Functional element factory</param>
        /// <param name="fSignatureFactory">FSignature factory</param>
        /// <param name="fSignaturePartFactory">FSignature part factory</param>
        public AttributedMacroDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }
        /// <summary>
        /// Resolve attributed inputs dependency.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Dependencies flow from the source into the macro here. This is the opposite of
            // ResolveAsOutputs below.
            foreach (TConn connection in fElement.SourceData.Connections.Inputs)
            {
                IAttributedFunctionalElement<TSource> srcFunctionalElement =
                    (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(connection);

                // Unresolved or unconnected inputs are skipped silently, unlike in the DB state
                // resolver.
                if (srcFunctionalElement != null && !(srcFunctionalElement is IUnconnectedParameterBased))
                {
                    fElement.AddReferencedSignature(srcFunctionalElement.GetFElementFSignature(FSignatureType.ElementSignature));
                }
            }
        }

        /// <summary>
        /// Resolve attributed outputs dependency.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveOutputs(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Outputs are handled before in-outs. Both use the same reversed-reference logic, so
            // an in-out parameter makes its target depend on the macro and not the reverse.
            ResolveAsOutputs(fElement, fElement.SourceData.Connections.Outputs, BlockInterfaceSectionEnum.Output);
            ResolveAsOutputs(fElement, fElement.SourceData.Connections.InOuts, BlockInterfaceSectionEnum.InOut);
        }

        /// <summary>
        /// Define attributed signature contents.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            // This method has no null guard. A null fElement simply fails the as-cast and adds
            // nothing.
            IFSignatureContentDefinable contentDefinable = fElement as IFSignatureContentDefinable;

            if (contentDefinable != null)
            {
                // The identity goes into the Identificator signature rather than ElementSignature.
                // As a result, the macro's identity is kept apart from the content parts added
                // below.
                contentDefinable.AddSignaturePart(
                    FSignatureType.Identificator,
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
        /// Resolve attribute outputs as flow outputs signature contents.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        /// <param name="parameters">Connected parameters.</param>
        /// <param name="blockInterfaceSectionEnum">Interface section of the parameters.</param>
        protected virtual void ResolveAsOutputs(IAttributedFunctionalElement<TSource> fElement, IEnumerable<TConn> parameters, BlockInterfaceSectionEnum blockInterfaceSectionEnum)
        {
            // Virtual so that derived resolvers can change how output-side connections are
            // treated. An empty sequence adds nothing.
            foreach (TConn connection in parameters)
            {
                IAttributedFunctionalElement<TSource> srcFunctionalElement =
                    (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(connection);

                // Targets that are missing or based on unconnected parameters are skipped without
                // error.
                if (srcFunctionalElement != null && !(srcFunctionalElement is IUnconnectedParameterBased))
                {
                    // The connected target receives the reference. For example, a macro whose
                    // output feeds some element X makes X's signature depend on the macro's
                    // element signature.
                    srcFunctionalElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
                }
            }
        }
    }
}
