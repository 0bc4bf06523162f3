using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Generic container whose children keep insertion order and are keyed by arbitrary objects.
    /// The signature ordering algorithm is fixed at construction.
    /// </summary>
    internal class GroupFunctionalElement : BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFunctionalElement>, object, IFunctionalElement>
    {
        public FSignatureOrderAlgorithm Order { get; private set; }

        /// <summary>
        /// The signature list is built lazily using this group's Order.
        /// </summary>
        public override SignatureList Signatures
        {
            get
            {
                if (m_SignatureList == null)
                    m_SignatureList = new SignatureList(this, SignatureFactory, Order);

                return m_SignatureList;
            }
        }

        public GroupFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory,
            FSignatureOrderAlgorithm order = FSignatureOrderAlgorithm.OrderInvariant, int estimatedChildrenCount = 3)
            : base(parentElement, fSignatureFactory, estimatedChildrenCount)
        {
            Order = order;
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
