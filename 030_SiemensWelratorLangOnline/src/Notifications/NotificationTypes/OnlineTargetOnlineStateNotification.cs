namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The online target online state notification, as its users build and read it.
    /// </summary>
    public class OnlineTargetOnlineStateNotification
    {
    }
}
