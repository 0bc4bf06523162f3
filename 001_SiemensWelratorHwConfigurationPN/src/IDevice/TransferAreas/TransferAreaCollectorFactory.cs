/*
 * Maps a ModelType value to a transfer-area collector that shares the navigator the factory was
 * built with. Each call creates a new collector instance. Submodule gives the subslot collector,
 * MixedModel the mixed one and GSDMLPnPnCoupler the GSD one; any value without a case throws
 * InvalidOperationException.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    internal class TransferAreaCollectorFactory : ITransferAreaCollectorFactory
    {
        private readonly ITransferAreaProviderNavigatorPN m_TransferAreaProviderNavigatorPN;

        public TransferAreaCollectorFactory(ITransferAreaProviderNavigatorPN transferAreaProviderNavigatorPN)
        {
            // The navigator is checked once here, so each collector created later gets a non-null
            // one.
            m_TransferAreaProviderNavigatorPN = transferAreaProviderNavigatorPN ?? throw new System.ArgumentNullException("transferAreaProviderNavigatorPN");
        }

        /// <summary>
        /// Every collector shares the one navigator passed to the factory; no collector keeps state
        /// between Create calls.
        /// </summary>
        public ITransferAreaCollector Create(ModelType modelType)
        {
            switch (modelType)
            {
                case ModelType.Submodule:
                    return new SubslotTransferAreaCollector(m_TransferAreaProviderNavigatorPN);
                case ModelType.Module:
                    return new SlotTransferAreaCollector(m_TransferAreaProviderNavigatorPN);
                case ModelType.MixedModel:
                    return new MixedTransferAreaCollector(m_TransferAreaProviderNavigatorPN);
                case ModelType.GSDMLPnPnCoupler:
                    return new GSDTransferAreaCollector(m_TransferAreaProviderNavigatorPN);
                default:
                    throw new System.InvalidOperationException("Unexpected ModelType value (modelType)");
            }
        }
    }
}
