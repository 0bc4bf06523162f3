/*
 * Describes an object notification request: its notification type, whether creation and deletion
 * are reported, whether Tref creation and deletion are reported, and which object attributes
 * matter.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Notification
{
    internal interface IIecplObjectNotificationDescription
    {
        NotificationType TypeOfNotification { get; }
        bool NotifyCreated { get; }
        bool NotifyDeleted { get; }
        bool NotifyTrefCreated { get; }
        bool NotifyTrefDeleted { get; }
        IEnumerable<IecplObjectAttributes> NotifyAttributes { get; }
    }
}
