namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Different types of upgrade downloads
    /// </summary>
    internal enum DownloadType
    {
        /// <summary>
        /// The default, used when no upgrade download is active.
        /// </summary>
        NoUpgradeDownload,      // no upgrade download
        /// <summary>
        /// Loads only the changes as part of the upgrade.
        /// </summary>
        DeltaUpgradeDownload,   // delta upgrade dpwnload
        CompleteUpgradeDownload // complete upgrade download
    }
}
