using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    // Functional elements without explicit resolver build no dependencies
    internal class AttributedNeutralDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Creates AttributedNeutralDependencyResolver instance.
        /// </summary>
        /// <param name="feFactory">Functional element factory</param>
        /// <param name="fSignatureFactory">FSignature factory</param>
        /// <param name="fSignaturePartFactory">FSignature part factory</param>
        public AttributedNeutralDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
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
        }

        /// <summary>
        /// Resolve attributed inputs dependency.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
        }

        /// <summary>
        /// Resolve attributed in outs dependency.
        /// </summary>
        protected override void AttributedResolveInOuts()
        {
        }

        /// <summary>
        /// Resolve attributed outputs dependency.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveOutputs(IAttributedFunctionalElement<TSource> fElement)
        {
        }

        /// <summary>
        /// Define attributed signature contents.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
        }
    }
}
