/*
 * Holds the F-module init-data elements in an ordered dictionary keyed by object, and builds its
 * signature list with a configurable order algorithm. The list is created on the first read of
 * Signatures and then reused.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class FModuleInitDataContainerFunctionalElement :
        BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFModuleInitDataFunctionalElement>, object, IFModuleInitDataFunctionalElement>
    {
        public FSignatureOrderAlgorithm Order { get; }

        /// <summary>
        /// Overridden so the signature list is created with this container's Order.
        /// </summary>
        public override SignatureList Signatures
        {
            get
            {
                // Built once on first access; later reads return the same list, so Order must be
                // set before Signatures is first read.
                if (m_SignatureList == null)
                {
                    m_SignatureList = new SignatureList(this, SignatureFactory, Order);
                }

                return m_SignatureList;
            }
        }

        /// <summary>
        /// When no order is given, it defaults to OrderVariant.
        /// </summary>
        public FModuleInitDataContainerFunctionalElement(IContainerFunctionalElement parentElement,
            IFSignatureFactory fSignatureFactory, IHybridDictionary<object, IFModuleInitDataFunctionalElement> elements,
            FSignatureOrderAlgorithm order = FSignatureOrderAlgorithm.OrderVariant)
            : base(parentElement, fSignatureFactory, elements, 7)
        {
            Order = order;
        }
    }
}
