/*
 * An abstract base for elements whose identifiers come from a library. It requires a library
 * identifier accessor at construction and exposes it to subclasses; the macro element uses it for
 * its functional and system identity values.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal abstract class AttributedLibElementFunctionalElement<TSource> : AttributedReferenceObjectOwnerFunctionalElement<TSource>
       where TSource : class, ISourceElement
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, because the constructor rejects
        /// null; the private setter stops subclasses from replacing it.
        /// </summary>
        protected ILibIdentifierAccessor LibIdentifierAccessor { get; private set; }

        protected AttributedLibElementFunctionalElement(ICodeBlockFunctionalElement parent,
            ILibIdentifierAccessor libIdentifierAccessor, IFSignatureFactory fSignatureFactory) 
            : base(parent, fSignatureFactory)
        {
            if (libIdentifierAccessor == null)
            {
                throw new ArgumentNullException(nameof(libIdentifierAccessor));
            }
            LibIdentifierAccessor = libIdentifierAccessor;
        }
            
        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            if (visualizer == null)
            {
                throw new ArgumentNullException(nameof(visualizer));
            }

            visualizer.Visualize(this, level);
        }
    }
}
