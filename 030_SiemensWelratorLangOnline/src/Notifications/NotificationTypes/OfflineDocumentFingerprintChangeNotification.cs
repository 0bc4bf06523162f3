namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The offline document fingerprint change notification, as its users build and read it.
    /// </summary>
    public class OfflineDocumentFingerprintChangeNotification
    {
    }
}
