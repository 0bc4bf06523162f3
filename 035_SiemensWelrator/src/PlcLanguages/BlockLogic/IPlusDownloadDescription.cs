using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Online;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The set of items to download and the command and flags that apply to it.
    /// </summary>
    [PublicUse]
    public interface IPlusDownloadDescription
    {
        /// <summary>
        /// Getter for the current download command for the PSE.
        /// </summary>
        /// <remarks>
        /// Setter for the current command used for PSEs.
        /// </remarks>
        PlusDownloadCommand Command { get; set; }

        /// <summary>
        /// Getter for the current set of load items in the description.
        /// </summary>
        IEnumerable<IPlusDownloadItem> LoadItems { get; }

        /// <summary>
        /// Getter/setter for the flag indicating if some parts of the download may need download in stop
        /// </summary>
        bool DownloadInStopRequired { get; set; }

        /// <summary>
        /// Get a specific item
        /// </summary>
        /// <param name="id">id of the item</param>
        /// <returns>the download item or null</returns>
        IPlusDownloadItem GetItem(OnlineID id);

        /// <summary>
        /// Get the offline object of an item
        /// </summary>
        /// <param name="id">id of the item</param>
        /// <returns>the download item or null</returns>
        ICoreObject GetOfflineItem(OnlineID id);

        /// <summary>
        /// Returns a list of items having the specified compare state.
        /// If none of the elements has this compare state, the list is empty.
        /// </summary>
        IEnumerable<IPlusDownloadItem> GetItems(PlusDownloadCompareState specificCompareState);

        /// <summary>
        /// Returns a list of items having the specified compare description.
        /// If none of the elements has this compare description, the list is empty.
        /// </summary>
        IEnumerable<IPlusDownloadItem> GetItems(PlusDownloadCompareDescription specificCompareDescription);

        /// <summary>
        /// Returns a list of items having the specified sync description.
        /// If none of the elements has this sync description, the list is empty.
        /// </summary>
        IEnumerable<IPlusDownloadItem> GetItems(PlusDownloadSyncDescription specificSyncDescription);

        /// <summary>
        /// Returns a list of items having the specified action assigned.
        /// If none of the elements has this action, the list is empty.
        /// </summary>
        IEnumerable<IPlusDownloadItem> GetItems(PlusDownloadAction specificAction);

        /// <summary>
        /// Adds an item to the download description.
        /// </summary>
        /// <returns>true when item is added, false in the other cases</returns>
        bool AddItem(OnlineID id, PlusDownloadAction action,
            PlusDownloadCompareState compareState = PlusDownloadCompareState.Different,
            PlusDownloadCompareDescription compareDescription = PlusDownloadCompareDescription.None,
            PlusDownloadSyncDescription syncDescription = PlusDownloadSyncDescription.None);

        /// <summary>
        /// Changes an item in the download description.
        /// </summary>
        /// <returns>true when item is successfully changed, false in the other cases</returns>
        bool ChangeItem(OnlineID id, PlusDownloadAction action,
            PlusDownloadCompareState compareState = PlusDownloadCompareState.Different,
            PlusDownloadCompareDescription compareDescription = PlusDownloadCompareDescription.None,
            PlusDownloadSyncDescription syncDescription = PlusDownloadSyncDescription.None);
    }
}
