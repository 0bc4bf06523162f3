namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification
{
    /// <summary>
    /// The service (DLC "Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionNotificationServiceCreator") that hands
    /// out the notification service of the supervisions.
    /// </summary>
    public interface ISupervisionNotificationServiceCreator
    {
        /// <summary>The service that tells subscribers of supervisions added and removed.</summary>
        IProDiagNotificationService GetProDiagNotificationService();
    }
}
