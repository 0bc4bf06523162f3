namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target subscription, as its users call it.
    /// </summary>
    public interface ITargetSubscription
    {
    }
}
