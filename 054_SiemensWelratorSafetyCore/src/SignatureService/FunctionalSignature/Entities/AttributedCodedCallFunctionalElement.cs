using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// A call to a safety block, a safety library block, a safety assembly or an imported fast function.
    /// Is not used if a user knwo how protected block is called.
    /// </summary>
    /// <typeparam name="TSource">The type of the source data element.</typeparam>
    internal class AttributedCodedCallFunctionalElement<TSource> : AttributedCallFunctionalElement<TSource>
        where TSource : class, ISourceElement
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedCodedCallFunctionalElement&lt;TSource&gt;"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="fSignatureFactory">The F signature factory.</param>
        public AttributedCodedCallFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
        }

        #endregion ctor

        #region Operations

        /// <summary>
        /// Visualizes a AttributedCodedCallFunctionalElement using a visualizer.
        /// </summary>
        /// <param name="visualizer">The visualizer which renders the functional element data.</param>
        /// <param name="level">The level of the visualized object within the hierarchy.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // A null visualizer is rejected here so the failure is an argument error instead of a
            // null dereference.
            if (visualizer == null)
            {
                throw new ArgumentNullException(paramName: nameof(visualizer));
            }

            // Dispatches on this more specific type, so a visualizer can tell coded calls from
            // other calls.
            visualizer.Visualize(this, level);
        }

        #endregion Operations
    }
}
