using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// Interface for OfflineOnlineStatusAccessor class.
    /// </summary>
    public interface IOfflineOnlineStatusAccessor
    {
        /// <summary>
        /// Get the OfflineOnlineStatus for a CoreObject
        /// </summary>
        /// <param name="co">CoreObject to get the OfflineOnlineStatus of</param>
        /// <returns>Requested OfflineOnlineStatus</returns>
        IOfflineOnlineStatus GetOfflineOnlineStatus(ICoreObject co);
    }
}
