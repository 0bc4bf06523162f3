// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL class SubscriptionTicket: the
// ticket of a subscription to the changes of one persistence proxy type; its notification id picks the
// subscription's changes out of the model changes.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.CommonServices.IPI.BL
{
    public class SubscriptionTicket
    {
        public SubscriptionTicket(TypeId typeId, NotificationId notificationId)
        {
            TypeId = typeId;
            NotificationId = notificationId;
        }

        public TypeId TypeId { get; }

        public NotificationId NotificationId { get; }
    }
}
