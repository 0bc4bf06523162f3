namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Set Download condition status.
    /// </summary>
    public enum DataFormatConditionStatus
    {
        /// <summary>
        /// Nothing to do
        /// </summary>
        NoAction,

        /// <summary>
        /// Set only warning attribute (condition will be fulfilled)
        /// </summary>
        SetWarningCondition,

        /// <summary>
        /// Set status that no download is allowed. Download all is needed
        /// </summary>
        SetCompleteDownloadCondition
    }
}
