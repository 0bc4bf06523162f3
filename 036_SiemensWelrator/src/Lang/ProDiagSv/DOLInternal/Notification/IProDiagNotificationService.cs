namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification
{
    /// <summary>
    /// Notifies subscribers when supervisions of an object are added or removed.
    /// </summary>
    public interface IProDiagNotificationService
    {
    }
}
