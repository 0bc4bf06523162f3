namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target notification service internal, as its users call it.
    /// </summary>
    public interface ITargetNotificationServiceInternal : ITargetNotificationService
    {
    }
}
