/*
 * Deletes one direct data exchange connection. It resolves the connection's device items through a
 * container, deletes all receiver-side items, and deletes the sender-side items only when the
 * sender diagnostic transfer area has no TransferDeviceItems links left. Last it deletes the
 * connection module itself. Reading Receivers first starts the container's model walk, so an
 * incomplete model throws InvalidOperationException before anything is deleted.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Container;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Strategy
{
    internal class DeleteSinglePnDxConnectionStrategy : IPnDxDeleteStrategy
    {
        private readonly ICoreObject m_PnDxModule;
        private readonly IPnDxDeleteStrategyBuilder m_Builder;

        public DeleteSinglePnDxConnectionStrategy(ICoreObject ddxModule, IPnDxDeleteStrategyBuilder builder)
        {
            m_PnDxModule = ddxModule ?? throw new ArgumentNullException(nameof(ddxModule));
            m_Builder = builder ?? throw new ArgumentNullException(nameof(builder));
        }

        public void ExecuteStrategy()
        {
            IPnDxConnectionContainer ddxConnection = m_Builder.BuildPnDxConnectionContainer(m_PnDxModule);
            DeleteRemoteDapAndCleanLocalDap(ddxConnection);
            DeleteDeviceItem(ddxConnection.PnDxModule);
        }

        private void DeleteRemoteDapAndCleanLocalDap(IPnDxConnectionContainer ddxConnection)
        {
            // For each receiver, the ordinary transfer areas go first through
            // DeleteTransferAreaStrategy, then the diagnostic area, the virtual module and the
            // access point are deleted, from the inner item to the outer one.
            foreach (IPnDxDeviceItems receiver in ddxConnection.Receivers)
            {
                RemoveTransferAreas(receiver.TransferAreas);
                DeleteDeviceItem(receiver.DiagnosticTransferArea);
                DeleteDeviceItem(receiver.DxVirtualModule);
                DeleteDeviceItem(receiver.DxDeviceAccessPoint);
            }
            
            using (ICoreObjectCollection remotePairsOfCurrentDiagTA = ddxConnection.Sender.DiagnosticTransferArea.GetLinkedObjects(DeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.None))
            {
                // The count is read after the receiver items are deleted. A nonzero count leaves
                // the sender access point, virtual module and all its areas in place.
                if (remotePairsOfCurrentDiagTA.Count == 0)
                {
                    RemoveTransferAreas(ddxConnection.Sender.TransferAreas);
                    DeleteDeviceItem(ddxConnection.Sender.DiagnosticTransferArea);
                    DeleteDeviceItem(ddxConnection.Sender.DxVirtualModule);
                    DeleteDeviceItem(ddxConnection.Sender.DxDeviceAccessPoint);
                }
            }
                            
        }

        private void RemoveTransferAreas(IList<ICoreObject> transferAreas)
        {
            foreach (ICoreObject transferArea in transferAreas)
            {
                m_Builder.CreateDeleteTransferAreaStrategy(transferArea).ExecuteStrategy();
            }
        }

        /// <summary>
        /// Skips items that are null, already deleted or being deleted, so an item reached by
        /// several paths is deleted only once.
        /// </summary>
        private void DeleteDeviceItem(ICoreObject deviceItem)
        {
            if (deviceItem != null && !deviceItem.IsDeleted && !deviceItem.IsDeleting)
            {
                deviceItem.Delete();
            }
        }
    }
}
