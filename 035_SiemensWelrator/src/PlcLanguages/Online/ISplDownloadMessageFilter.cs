namespace Siemens.Welrator.PlcLanguages.Online
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Interface to provide filter messages during download process for SPL.
    /// </summary>
    [PublicUse]
    public interface ISplDownloadMessageFilter
    {
        /// <summary>
        /// Returns a boolean that specifies whether SPl messages for this onlineId should be filtered during download process or not.
        /// True: filtered, false, not filtered.
        /// </summary>
        bool IgnoreMessageInUserFeedback(OnlineID onlineId, string messageId);
    }

    /// <summary>
    /// Factory for <see cref="ISplDownloadMessageFilter"/>
    /// </summary>
    [PublicUse]
    public interface ISplDownloadMessageFilterFactory
    {
        /// <summary>
        /// Creates a new instance of the download message filter.
        /// </summary>
        ISplDownloadMessageFilter CreateMessageFilter(ICoreObject controllerTarget);
    }
}
