/*
 * Defines a signature list with the identifier "IL" and order-invariant combination for an
 * aggregating element, and routes visualization to the visualizer's overload for impact lists.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using FSignatureOrderAlgorithm = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.FSignatureOrderAlgorithm;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Specialized SignatureList for ImpactLists
    /// </summary>
    internal class ImpactList : SignatureList, IVisualizable
    {
        /// <summary>
        /// Only the identifier and the order algorithm are fixed here; the aggregator and the
        /// factory are passed through to SignatureList unchanged.
        /// </summary>
        public ImpactList(IFunctionalElement aggregator, IFSignatureFactory fSignatureFactory) : base(aggregator, fSignatureFactory, "IL", FSignatureOrderAlgorithm.OrderInvariant) { }
        #region Visualizable

        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            // Because this has the static type ImpactList, overload resolution picks the
            // visualizer overload for ImpactList or for its nearest base type.
            visualizer.Visualize(this, level);
        }

        #endregion
    }
}
