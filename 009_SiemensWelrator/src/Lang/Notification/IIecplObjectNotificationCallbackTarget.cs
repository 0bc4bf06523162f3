namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// The iecpl object notification callback target, as its users call it.
    /// </summary>
    public interface IIecplObjectNotificationCallbackTarget
    {
    }
}
