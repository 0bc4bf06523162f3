namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The online content change notification, as its users build and read it.
    /// </summary>
    public class OnlineContentChangeNotification
    {
    }
}
