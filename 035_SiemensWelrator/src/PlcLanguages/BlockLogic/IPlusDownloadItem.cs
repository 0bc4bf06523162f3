using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// One entry of a download description; only Action can be changed after the item is created.
    /// </summary>
    [PublicUse]
    public interface IPlusDownloadItem
    {
        /// <summary>
        /// Getter for the online id of the object to download
        /// </summary>
        OnlineID Id { get; }

        /// <summary>
        /// Getter for the compare state of the object to download
        /// </summary>
        PlusDownloadCompareState CompareState { get; }

        /// <summary>
        /// Getter for the compare description of the object to download
        /// </summary>
        PlusDownloadCompareDescription CompareDescription { get; }

        /// <summary>
        /// Getter for the sync description of the object to download
        /// </summary>
        PlusDownloadSyncDescription SyncDescription { get; }

        /// <summary>
        /// Getter/setter for the download action of the object to download
        /// </summary>
        PlusDownloadAction Action { get; set; }
    }
}
