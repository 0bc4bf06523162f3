namespace Siemens.Welrator.Lang.Online.Notifications
{
    /// <summary>
    /// The online notification registry service, as its users call it.
    /// </summary>
    public interface IOnlineNotificationRegistryService
    {
    }
}
