using Siemens.Welrator.Lang.Common.Notification;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// The iecpl notification, as its users call it.
    /// </summary>
    public interface IIecplNotification : INotificationDescription
    {
    }
}
