using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Describes which changes of an IECPL object a subscriber is notified of: the notification type, creation and deletion, the instance type, and the properties and links to watch. Each Add/Set call returns the descriptor for chaining.
    /// </summary>
    public interface INotificationDescriptor : IObservationDescriptor<INotificationDescriptor>
    {
        NotificationType NotificationType { get; }

        IEnumerable<IPropertyDescription> Properties { get; }

        IEnumerable<ILinkChangeDescription> Links { get; }

        bool NotifyCreation { get; }

        bool NotifyDeletion { get; }

        CoreObjectInstanceTypes CoreObjectInstanceType { get; }

        INotificationDescriptor AddCreated();

        INotificationDescriptor AddDeleted();

        INotificationDescriptor SetInstanceType(CoreObjectInstanceTypes instanceType);

        INotificationDescriptor AddProperty(IPropertyDescription propertyDescription);

        INotificationDescriptor AddLink(ILinkChangeDescription linkChangeDescription);
    }
}
