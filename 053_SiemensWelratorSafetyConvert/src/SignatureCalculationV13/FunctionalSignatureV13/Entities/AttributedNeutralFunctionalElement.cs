/*
 * An element with no identity of its own. Its identity value is the factory's empty signature
 * value and its type specification name is the empty string, and neither depends on the source's
 * ident.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedNeutralFunctionalElement<TSource> : AttributedBaseFunctionalElement<TSource>, IUnconnectedParameterBased
       where TSource : class, ISourceElement
    {
        public AttributedNeutralFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory) : 
            base(parent, fSignatureFactory)
        {}

        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            return string.Empty;
        }

        /// <summary>
        /// Unlike the ident-based elements, this never throws for a source without an ident.
        /// </summary>
        protected override Calculation.IFSignatureValue IdentityValue
        {
            get { return SignatureFactory.GetEmptySignatureValue(); }
        }

        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
