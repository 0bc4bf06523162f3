/*
 * Removes every direct data exchange connection of one interface submodule, first those where it
 * is sender and then those where it is receiver. Each connection object goes to a new
 * single-connection strategy from the builder. After each group, the matching IsSender or
 * IsReceiver flag on the interface is cleared, even when the group was empty.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Attributes;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Strategy
{
    internal class DeleteAllPnDxConnectionStrategy : IPnDxDeleteStrategy
    {
        private ICoreObject m_Interfacesubmodule;
        private readonly IPnDxDeleteStrategyBuilder m_Builder;
        private readonly IPnDxAttributeUtility m_AttributeUtility;

        public DeleteAllPnDxConnectionStrategy(ICoreObject interfacesubmodule, IPnDxDeleteStrategyBuilder builder, IPnDxAttributeUtility pnDxAttributeUtility)
        {
            m_Interfacesubmodule = interfacesubmodule ?? throw new ArgumentNullException(nameof(interfacesubmodule));
            m_Builder = builder ?? throw new ArgumentNullException(nameof(builder));
            m_AttributeUtility = pnDxAttributeUtility ?? throw new ArgumentNullException(nameof(pnDxAttributeUtility));
        }

        public void ExecuteStrategy()
        {
            using (ICoreObjectCollection pnDxConnectionsAsSender = m_Interfacesubmodule.GetLinkedObjects(DeviceItemData.Publisher2DirectDataExchange, GetLinkedObjectsFlags.None))
            {
                RemovePnDxConnections(pnDxConnectionsAsSender);
                m_AttributeUtility.SetInterfaceIsSender(m_Interfacesubmodule, false);
            }

            using (ICoreObjectCollection pnDxConnectionsAsReceiver = m_Interfacesubmodule.GetLinkedObjects(DeviceItemData.Consumer2DirectDataExchange, GetLinkedObjectsFlags.None))
            {
                RemovePnDxConnections(pnDxConnectionsAsReceiver);
                m_AttributeUtility.SetInterfaceIsReceiver(m_Interfacesubmodule, false);
            }
        }

        private void RemovePnDxConnections(ICoreObjectCollection pnDxConnections)
        {
            // Connections are processed in collection order. If one throws, the loop stops, later
            // connections stay in place, and the flag for that group is not cleared.
            foreach (ICoreObject pnDxConnection in pnDxConnections)
            {
                m_Builder.CreateDeleteSinglePnDxConnectionStrategy(pnDxConnection).ExecuteStrategy();
            }
        }
    }
}
