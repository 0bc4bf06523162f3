namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target notification callback target, as its users call it.
    /// </summary>
    public interface ITargetNotificationCallbackTarget
    {
    }
}
