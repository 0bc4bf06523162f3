namespace Siemens.Welrator.Lang.Online.Notifications
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Publishes an online notification about a target the way the older (core object based)
    /// listeners receive it.
    /// </summary>
    public interface IOnlineNotificationLegacyPublisher
    {
        void Notify<TNotification>(TNotification notification, ICoreObject targetCoreObject);
    }
}
