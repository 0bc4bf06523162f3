// Stands in for the host framework's object frame: the notification service of a context in memory.
// The context reports each change of an object as it is made; the service hands it on to every
// subscription that asked for the object's type and for one of the kinds of the change: at once to
// those that asked for writes, to those that asked for updates when the context's operation is done.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    internal sealed class NotificationService : INotificationService
    {
        readonly Dictionary<NotificationId, Subscription> m_Subscriptions = new Dictionary<NotificationId, Subscription>();
        readonly Queue<KeyValuePair<NotificationId, ModelChanges>> m_Updates = new Queue<KeyValuePair<NotificationId, ModelChanges>>();
        int m_LastId;

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, IEnumerable<TypeId> typeIds, ModelChangedNotificationHandler handler)
        {
            var id = new NotificationId(++m_LastId);
            m_Subscriptions.Add(id, new Subscription(notificationType, changesOfInterest, new HashSet<TypeId>(typeIds), handler));
            return id;
        }

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, TypeId typeId, ModelChangedNotificationHandler handler)
        {
            return SubscribeNotification(notificationType, changesOfInterest, new[] { typeId }, handler);
        }

        public void UnsubscribeNotification(NotificationId notificationId)
        {
            m_Subscriptions.Remove(notificationId);
        }

        /// <summary>Reports a change of <paramref name="coreObject"/>; a text is of the text type as well as its own.</summary>
        internal void Raise(ICoreObject coreObject, ObjectChanges changes)
        {
            TypeId typeId = coreObject.GetObjectType().Id;
            foreach (KeyValuePair<NotificationId, Subscription> entry in m_Subscriptions.ToArray())
            {
                Subscription subscription = entry.Value;
                ModelChangeTypes kinds = changes.Kinds & subscription.ChangesOfInterest;
                // A handler may have ended a later subscription meanwhile.
                if (kinds == 0 || !m_Subscriptions.ContainsKey(entry.Key)
                    || !(subscription.TypeIds.Contains(typeId) || coreObject is ICoreText && subscription.TypeIds.Contains(CoreText.TypeId)))
                {
                    continue;
                }
                var modelChanges = new ModelChanges(entry.Key, coreObject.Id, changes);
                if (subscription.NotificationType == NotificationType.Updates)
                {
                    m_Updates.Enqueue(new KeyValuePair<NotificationId, ModelChanges>(entry.Key, modelChanges));
                }
                else
                {
                    subscription.Handler(subscription.NotificationType, kinds, modelChanges);
                }
            }
        }

        /// <summary>Reports the updates held back to the subscriptions that still stand.</summary>
        internal void DeliverUpdates()
        {
            while (m_Updates.Count > 0)
            {
                KeyValuePair<NotificationId, ModelChanges> update = m_Updates.Dequeue();
                if (m_Subscriptions.TryGetValue(update.Key, out Subscription subscription))
                {
                    subscription.Handler(subscription.NotificationType, update.Value.Kinds & subscription.ChangesOfInterest, update.Value);
                }
            }
        }

        sealed class Subscription
        {
            internal Subscription(NotificationType notificationType, ModelChangeTypes changesOfInterest, HashSet<TypeId> typeIds, ModelChangedNotificationHandler handler)
            {
                NotificationType = notificationType;
                ChangesOfInterest = changesOfInterest;
                TypeIds = typeIds;
                Handler = handler;
            }

            internal NotificationType NotificationType { get; }

            internal ModelChangeTypes ChangesOfInterest { get; }

            internal HashSet<TypeId> TypeIds { get; }

            internal ModelChangedNotificationHandler Handler { get; }
        }
    }
}
