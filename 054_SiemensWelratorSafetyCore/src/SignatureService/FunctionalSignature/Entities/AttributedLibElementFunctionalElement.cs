namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System;

  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

  /// <summary>
    /// Functional Element for LIB elements
    /// </summary>
    /// <typeparam name="TSource">Instruction that defines the LIB call</typeparam>
    internal abstract class AttributedLibElementFunctionalElement<TSource>
      : AttributedReferenceObjectOwnerFunctionalElement<TSource>
      where TSource : class, ISourceElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedLibElementFunctionalElement{TSource}" /> class.
        /// </summary>
        /// <param name="parent">The parent functional element.</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        protected AttributedLibElementFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
      : base(parent, fSignatureFactory)
        {
        }

        /// <summary>
        /// Calls the Visualize method of the IVisualizer interface using me as a parameter
        /// </summary>
        /// <param name="visualizer">The visualizer.</param>
        /// <param name="level">The level.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // A null visualizer is rejected here, before any dispatch, in every LIB element that
            // does not override this.
            if (visualizer == null)
                throw new ArgumentNullException("visualizer");

            // Dispatches as BaseFunctionalElement, so derived LIB elements share one visualizer
            // overload unless they override this method.
            visualizer.Visualize(this as BaseFunctionalElement, level);
        }
    }
}
