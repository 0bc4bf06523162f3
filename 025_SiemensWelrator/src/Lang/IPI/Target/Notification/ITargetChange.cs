namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target change, as its users call it.
    /// </summary>
    public interface ITargetChange
    {
        IIpiTargetNotificationDescription Changes { get; }
    }
}
