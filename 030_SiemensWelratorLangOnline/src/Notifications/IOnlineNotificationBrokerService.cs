namespace Siemens.Welrator.Lang.Online.Notifications
{
    /// <summary>
    /// The online notification broker service, as its users call it.
    /// </summary>
    public interface IOnlineNotificationBrokerService
    {
    }
}
