namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The offline tags modified notification, as its users build and read it.
    /// </summary>
    public class OfflineTagsModifiedNotification
    {
    }
}
