using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

// <summary>
// Namespace of the class DownloadBulkChanger
// </summary>
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// When partial downloading, a change of states is required to initiate a version diff between offline and node.
    /// </summary>
    internal class DownloadBulkChanger : IDownloadBulkChanger
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IPlusDownloadDescription m_LoadDescription;

        public DownloadBulkChanger(IFailsafeObjectFactory failsafeObjectFactory, IPlusDownloadDescription loadDescription)
        {
            this.m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            this.m_LoadDescription = loadDescription ?? throw new ArgumentNullException(nameof(loadDescription));
        }

        /// <summary>
        /// Checks if minimum one failsafe block is part of the download list
        /// </summary>
        /// <returns>true - minimum one failsafe block is part of the download list, otherwise false</returns>
        public bool IsAtLeastOneFailsafeBlockPartOfDownload()
        {
            // LoadSimplified and None both count as not downloaded, so items with either action do
            // not count here.
            return m_LoadDescription.LoadItems
                .Any(item => IsObjectToDownload(item.Action) && IsFailsafeObject(item.Id));
        }

        /// <summary>
        /// Marks all failsafe items not yet part of the download to be loaded, so that all failsafe project items are loaded.
        /// </summary>
        public void ExpandFailsafeDownloadForVersionDifference()
        {
            foreach (IPlusDownloadItem downloadItem in m_LoadDescription.LoadItems)
            {
                // Only failsafe items not already loaded are changed; items already in the
                // download keep their action.
                if (!IsObjectToDownload(downloadItem.Action) && IsFailsafeObject(downloadItem.Id))
                {
                    // Marking the item Different as required for consistency makes the load treat it as
                    // changed, so the whole safety program is loaded together.
                    m_LoadDescription.ChangeItem(downloadItem.Id, PlusDownloadAction.LoadOfflineToNode, PlusDownloadCompareState.Different, PlusDownloadCompareDescription.RequiredForConsistency, PlusDownloadSyncDescription.None);
                }
            }
        }

        private bool IsObjectToDownload(PlusDownloadAction action)
        {
            return action != PlusDownloadAction.None && action != PlusDownloadAction.LoadSimplified;
        }

        private bool IsFailsafeObject(OnlineID id)
        {
            // An id with no offline object is treated as non-failsafe rather than failing.
            ICoreObject coreObject = m_LoadDescription.GetOfflineItem(id);

            return coreObject != null && m_FailsafeObjectFactory.TryCreate(coreObject, out IFBlock _);
        }
    }
}
