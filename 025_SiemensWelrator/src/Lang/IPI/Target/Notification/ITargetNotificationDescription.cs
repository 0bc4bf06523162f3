using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// What a target subscription asks to be told about: the kind of notification, creation and
    /// deletion of instances and type references, and the attributes whose changes count.
    /// </summary>
    public interface ITargetNotificationDescription
    {
        NotificationType TypeOfNotification { get; }

        bool NotifyCreated { get; }

        bool NotifyDeleted { get; }

        bool NotifyTrefCreated { get; }

        bool NotifyTrefDeleted { get; }

        IEnumerable<IpiTargetAttributes> NotifyAttributes { get; }
    }
}
