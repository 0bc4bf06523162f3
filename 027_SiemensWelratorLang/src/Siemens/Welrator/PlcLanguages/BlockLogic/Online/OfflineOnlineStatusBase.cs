namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// The base of an offline object's offline/online status business logic (registered as
    /// "Simatic.PlcLanguages.Online.OfflineOnlineStatusBLFactory"); the target cache asks it to refresh
    /// the status once the online data changed.
    /// </summary>
    public abstract class OfflineOnlineStatusBase
    {
        /// <summary>Computes the offline/online status of the object again.</summary>
        public abstract void RequestStatusRefresh();
    }
}
