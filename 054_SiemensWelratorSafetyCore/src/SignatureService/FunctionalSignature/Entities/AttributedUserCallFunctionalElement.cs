namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;


    /// <summary>
    /// Functional element for a call
    /// </summary>
    /// <typeparam name="TSource">Instruction which calls a block</typeparam>
    internal class AttributedUserCallFunctionalElement<TSource> : AttributedCallFunctionalElement<TSource>
      where TSource : class, ISourceElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedUserCallFunctionalElement{TSource}" /> class.
        /// </summary>
        /// <param name="parent">The parent functional element.</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        public AttributedUserCallFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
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
            // A null visualizer is rejected before dispatch.
            if (visualizer == null)
                throw new ArgumentNullException("visualizer");

            // Drawn as BaseFunctionalElement, the same as LIB calls.
            visualizer.Visualize(this as BaseFunctionalElement, level);
        }
    }
}
