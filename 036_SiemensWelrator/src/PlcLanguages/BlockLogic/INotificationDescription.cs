/*
 * Read-only description of one notification: its type, created and deleted flags, an IsTRef flag,
 * and enumerations of property and link descriptions.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface INotificationDescription
    {
        NotificationType NotificationType { get; }

        bool ObjectCreated { get; }

        bool ObjectDeleted { get; }

        bool IsTRef { get; }

        IEnumerable<IPropertyDescription> Properties { get; }

        IEnumerable<ILinkChangeDescription> Links { get; }
    }
}
