// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL interface
// IPersistenceProxyTypeNotificationService: subscribes a handler to the changes of the objects of a persistence
// proxy type; the ticket it gives ends the subscription again.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IPersistenceProxyTypeNotificationService
    {
        SubscriptionTicket Subscribe(TypeId typeId, NotificationType notificationType, ModelChangedNotificationHandler handler);

        void Unsubscribe(SubscriptionTicket ticket);
    }
}
