namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The online content updated notification, as its users build and read it.
    /// </summary>
    public class OnlineContentUpdatedNotification
    {
    }
}
