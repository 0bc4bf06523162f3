/*
 * Container of ordered child elements whose signature list is built with an order algorithm fixed
 * at construction, defaulting to OrderInvariant.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class GroupFunctionalElement : BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFunctionalElement>,object, IFunctionalElement>
    {

        public FSignatureOrderAlgorithm Order
        {
            get;
        }

        /// <summary>
        /// The list is created on first access from this element, the signature factory and Order;
        /// because Order is read-only after construction, every later access returns that same
        /// list.
        /// </summary>
        public override Components.SignatureList Signatures
        {
            get {
            
                if (this.m_SignatureList == null)
                    this.m_SignatureList = new Components.SignatureList(this, this.SignatureFactory,this.Order);

                return this.m_SignatureList;
            }
        }

        public GroupFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory,
            OrderedKeyDictionary<object, IFunctionalElement> elements, FSignatureOrderAlgorithm order = FSignatureOrderAlgorithm.OrderInvariant, int estimatedChildrenCount = 3) : base(parentElement, fSignatureFactory,elements, estimatedChildrenCount)
        {
            // Set after the base constructor has run; Signatures reads it only when it creates the
            // list.
            this.Order = order;
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
