/*
 * Signature list of a functional element that is labelled with the suffix IL and otherwise
 * calculates and resets exactly like SignatureList, with the order-invariant algorithm by default;
 * it adds only its own visualization entry.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class ImpactList: SignatureList, IVisualizable
    {
        public ImpactList(IFunctionalElement aggregator, IFSignatureFactory fSignatureFactory)
          : base(aggregator, fSignatureFactory, "IL")
        {
        }

        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
