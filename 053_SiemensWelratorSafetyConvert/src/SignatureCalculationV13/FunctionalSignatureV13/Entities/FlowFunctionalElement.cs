/*
 * Gives a flow element the factory's empty signature value as its identity value, and passes it to
 * the visualizer as a plain base element.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class FlowFunctionalElement : IntrinsicFunctionalElement
    {
        /// <summary>
        /// Only accepts a code block as the parent, which is narrower than the container parent its
        /// base constructor takes.
        /// </summary>
        public FlowFunctionalElement(ICodeBlockFunctionalElement parentElement, IFSignatureFactory fSignatureFactory)
            : base(parentElement, fSignatureFactory)
        {
        }

        protected override IFSignatureValue IdentityValue
        {
            // A new value comes from the shared factory on each read.
            get { return SignatureFactory.GetEmptySignatureValue(); }
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast makes the compiler pick the visualizer overload that takes
            // BaseFunctionalElement.
            visualizer.Visualize((BaseFunctionalElement)this, level);
        }
    }
}
