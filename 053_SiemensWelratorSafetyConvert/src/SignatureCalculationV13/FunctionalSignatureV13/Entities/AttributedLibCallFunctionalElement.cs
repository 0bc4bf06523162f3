/*
 * A library call element that inherits all signature behaviour from the call element and passes
 * the library identifier accessor through to it. It overrides only Visualize, so the visualizer
 * receives this concrete type.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedLibCallFunctionalElement<TSource> : AttributedCallFunctionalElement<TSource>
       where TSource : class, ISourceElement
    {
        public AttributedLibCallFunctionalElement(ICodeBlockFunctionalElement parent, ILibIdentifierAccessor libIdentifierAccessor, IFSignatureFactory fSignatureFactory) : 
            base(parent, libIdentifierAccessor, fSignatureFactory)
        {
        }

        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            // A null visualizer fails here with ArgumentNullException rather than with a null
            // dereference inside the dispatch.
            if (visualizer == null)
            {
                throw new ArgumentNullException(nameof(visualizer));
            }

            visualizer.Visualize(this, level);
        }
    }
}
