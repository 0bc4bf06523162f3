/*
 * Holds the user's choice of how data block values are handled during download, together with the
 * set of blocks that qualify for keeping values. UpdateFromLoadCondition turns a combo box
 * selection into UserSelection and then rewrites the download Action of each registered block. The
 * meaning of a combo index depends on the condition name: under "DB_KeepValues", 0 means no action
 * and 1 means reinitialize, while under any other name 0 means reinitialize and 1 means no action.
 * Any other index selects KeepValues.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Platform;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    internal class DataBlockValueHandlingSettings : IDataBlockValueHandlingSettings
    {
        /// <summary>
        /// The dictionary is kept by reference, and its items' Action values are changed in place
        /// later.
        /// </summary>
        public DataBlockValueHandlingSettings(IDictionary<OnlineID, IPlusDownloadItem> downloadItems)
        {
            m_DownloadItems = downloadItems ?? throw new ArgumentNullException(nameof(downloadItems));
        }

        public DataBlockValueHandlingMode UserSelection { get; set; }

        /// <summary>
        /// Adds the given online id of a block, which needs to be downloaded with keep values, to the list.
        /// </summary>
        public void AddToKeepValueBlock(OnlineID onlineId)
        {
            // The backing set is a HashSet, so adding the same id twice has no effect.
            m_KeepValuesBlocksOnlineId.Add(onlineId);
        }

        /// <summary>
        /// Check if the given onlined id is in the list.
        /// </summary>
        public bool IsKeepValueBlock(OnlineID onlineId)
        {
            return m_KeepValuesBlocksOnlineId.Contains(onlineId);
        }

        /// <summary>
        /// Updates the user selection and the download action for the blocks.
        /// </summary>
        public void UpdateFromLoadCondition(LoadConditionModifiedBaseArgs loadConditionModifiedBaseArgs)
        {
            // Argument types other than LoadConditionModifiedArgs leave every setting unchanged.
            if (loadConditionModifiedBaseArgs is not LoadConditionModifiedArgs loadConditionModifiedArgs)
            {
                return;
            }

            // NoAction returns before the loop, so the blocks' current actions stay as they were.
            if (IsNoActionSelected(loadConditionModifiedArgs))
            {
                UserSelection = DataBlockValueHandlingMode.NoAction;
                return;
            }

            UserSelection = IsReinitializeSelected(loadConditionModifiedArgs) ?
                DataBlockValueHandlingMode.Reinitialize :
                DataBlockValueHandlingMode.KeepValues;

            // Registered ids that have no download item are skipped.
            foreach (var keepValuesBlockOnlineId in m_KeepValuesBlocksOnlineId)
            {
                if (m_DownloadItems.TryGetValue(keepValuesBlockOnlineId, out var downloadItem))
                {
                    // Example: under "DB_KeepValues" with index 1, each registered block gets
                    // ForceReinit; with index 2, it gets Replace.
                    downloadItem.Action = UserSelection == DataBlockValueHandlingMode.Reinitialize ? PlusDownloadAction.ForceReinit : PlusDownloadAction.Replace;
                }
            }
        }

        private bool IsNoActionSelected(LoadConditionModifiedArgs loadConditionModifiedArgs)
        {
            if (loadConditionModifiedArgs.ConditionName == "DB_KeepValues")
            {
                return loadConditionModifiedArgs.SelectedComboBoxItem == NoActionInKeepValue;
            }

            return loadConditionModifiedArgs.SelectedComboBoxItem == NoActionInReinit;
        }


        private bool IsReinitializeSelected(LoadConditionModifiedArgs loadConditionModifiedArgs)
        {
            if (loadConditionModifiedArgs.ConditionName == "DB_KeepValues")
            {
                return loadConditionModifiedArgs.SelectedComboBoxItem == ReinitializeInKeepValue;
            }

            return loadConditionModifiedArgs.SelectedComboBoxItem == ReinitializeInReinit;
        }

        /// <summary>
        /// The ids registered through AddToKeepValueBlock, the only blocks whose action
        /// UpdateFromLoadCondition changes.
        /// </summary>
        private readonly ICollection<OnlineID> m_KeepValuesBlocksOnlineId = new HashSet<OnlineID>();
        private readonly IDictionary<OnlineID, IPlusDownloadItem> m_DownloadItems;

        /// <summary>
        /// These are combo box indices; the two condition dialogs order their reinitialize and
        /// no-action entries the opposite way.
        /// </summary>
        private const int ReinitializeInKeepValue = 1;
        private const int NoActionInKeepValue = 0;

        private const int ReinitializeInReinit = 0;
        private const int NoActionInReinit = 1;
    }
}
