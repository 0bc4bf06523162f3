namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// The iecpl object notification callback target, as its users call it.
    /// </summary>
    public interface IIecplObjectNotificationCallbackTarget
    {
        /// <summary>What is called with the changes the notification collected (null once unsubscribed).</summary>
        System.Action<IIecplObjectChanges> Callback { get; }
    }
}
