namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target notification subscriber, as its users call it.
    /// </summary>
    public interface ITargetNotificationSubscriber
    {
    }
}
