/*
 * Deletes one transfer area together with its parent item, after first deleting remote
 * counterparts that depend only on it. Counterparts are found through both the TransferredIOData
 * links and the TransferDeviceItems links of the area.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Strategy
{
    internal class DeleteTransferAreaStrategy : IPnDxDeleteStrategy
    {
        ICoreObject m_TransferArea;
        public DeleteTransferAreaStrategy(ICoreObject transferArea)
        {
            m_TransferArea = transferArea ?? throw new ArgumentNullException(nameof(transferArea));
        }
        public void ExecuteStrategy()
        {
            using (ICoreObjectCollection ioData = m_TransferArea.GetLinkedObjects(DeviceItemData.TransferredIOData, GetLinkedObjectsFlags.None))
            {
                DeleteRemotePairsOfCurrentTransferArea(ioData);
            }

            using (ICoreObjectCollection remotePairs = m_TransferArea.GetLinkedObjects(DeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.None))
            {
                DeleteRemotePairsOfCurrentTransferArea(remotePairs);
            }
            // The parent is read before the area is deleted, and it is removed right after the
            // area.
            var parent = m_TransferArea.GetParent();

            RemoveDeviceItem(m_TransferArea);
            RemoveDeviceItem(parent);
        }

        private void DeleteRemotePairsOfCurrentTransferArea(ICoreObjectCollection remotePairs)
        {
            foreach (ICoreObject remotePair in remotePairs)
            {
                using (ICoreObjectCollection di = remotePair.GetLinkedObjects(DeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.None))
                {
                    // A counterpart with fewer than two TransferDeviceItems links is deleted along
                    // with its parent. For example, a counterpart with one link is removed, and
                    // one with two or more links is kept.
                    if (di.Count < 2)
                    {
                        var parent = remotePair.GetParent();
                        RemoveDeviceItem(remotePair);
                        RemoveDeviceItem(parent);
                    }
                }
            }

        }

        private void RemoveDeviceItem(ICoreObject di)
        {
            // Skips items that are null, deleted or being deleted, so a parent shared by several
            // areas is deleted only once.
            if (di != null && !di.IsDeleted && !di.IsDeleting)
            {
                di.Delete();
            }
        }
    }
}
