/*
 * Defines a flow element that adds no state or construction logic of its own and, when visualized,
 * hands itself to the visualizer as a BaseFunctionalElement.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class FlowFunctionalElement : IntrinsicFunctionalElement
    {
        #region Constructors

        /// <summary>
        /// Passes both arguments unchanged to the base constructor.
        /// </summary>
        public FlowFunctionalElement(ICodeBlockFunctionalElement parentElement, IFSignatureFactory fSignatureFactory) :
            base(parentElement, fSignatureFactory)
        {
        }

        #endregion

        #region Public Methods

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast makes the compiler bind the visualizer overload that takes
            // BaseFunctionalElement; level is passed through as given.
            visualizer.Visualize((BaseFunctionalElement)this, level);
        }

        #endregion
    }
}
