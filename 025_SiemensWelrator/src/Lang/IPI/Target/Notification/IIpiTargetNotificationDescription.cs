using Siemens.Welrator.Lang.Common.Notification;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The description of a change of an IPI target object: the notification, and which of its
    /// attributes changed.
    /// </summary>
    public interface IIpiTargetNotificationDescription : IDescriptionWithAttribute<IpiTargetAttributes>
    {
    }
}
