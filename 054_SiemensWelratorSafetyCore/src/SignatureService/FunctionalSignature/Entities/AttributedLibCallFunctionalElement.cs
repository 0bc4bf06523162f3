namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;


    /// <summary>
    /// Functional element for a LIB call
    /// </summary>
    /// <typeparam name="TSource">Instruction that defines the LIB call</typeparam>
    internal class AttributedLibCallFunctionalElement<TSource> : AttributedCallFunctionalElement<TSource>
      where TSource : class, ISourceElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedLibCallFunctionalElement{TSource}" /> class.
        /// </summary>
        /// <param name="parent">The parent functional element.</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        public AttributedLibCallFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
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
            // Checks the visualizer first, so a null one fails with an ArgumentNullException
            // naming the parameter.
            if (visualizer == null)
                throw new ArgumentNullException("visualizer");

            // The cast to BaseFunctionalElement picks the visualizer overload for the base type,
            // so all call elements are drawn the same way.
            visualizer.Visualize(this as BaseFunctionalElement, level);
        }
    }
}
