// Stands in for the host framework's object frame: the notification service of a context in memory.
// The context reports each change of an object as it is made; the service hands it on to every
// subscription that asked for the object (by its type, or the object itself) and for one of the kinds
// of the change: at once to those that asked for writes, to those that asked for updates when the
// context's operation (or the transaction opened around it) is done. Reads are not reported.
using System;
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
            var types = new HashSet<TypeId>(typeIds);
            // A text is of the text type as well as its own.
            return Subscribe(notificationType, changesOfInterest, o => types.Contains(o.GetObjectType().Id) || o is ICoreText && types.Contains(CoreText.TypeId), handler);
        }

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, TypeId typeId, ModelChangedNotificationHandler handler)
        {
            return SubscribeNotification(notificationType, changesOfInterest, new[] { typeId }, handler);
        }

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObject coreObject, ModelChangedNotificationHandler handler)
        {
            return Subscribe(notificationType, changesOfInterest, o => o == coreObject, handler);
        }

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObjectCollection coreObjects, ModelChangedNotificationHandler handler)
        {
            return Subscribe(notificationType, changesOfInterest, o => coreObjects.Contains(o), handler);
        }

        public void UnsubscribeNotification(NotificationId notificationId)
        {
            m_Subscriptions.Remove(notificationId);
        }

        NotificationId Subscribe(NotificationType notificationType, ModelChangeTypes changesOfInterest, Func<ICoreObject, bool> matches, ModelChangedNotificationHandler handler)
        {
            var id = new NotificationId(++m_LastId);
            m_Subscriptions.Add(id, new Subscription(notificationType, changesOfInterest, matches, handler));
            return id;
        }

        /// <summary>Reports a change of <paramref name="coreObject"/>.</summary>
        internal void Raise(ICoreObject coreObject, ObjectChanges changes)
        {
            foreach (KeyValuePair<NotificationId, Subscription> entry in m_Subscriptions.ToArray())
            {
                Subscription subscription = entry.Value;
                ModelChangeTypes kinds = changes.Kinds & subscription.ChangesOfInterest;
                // A handler may have ended a later subscription meanwhile.
                if (kinds == 0 || !m_Subscriptions.ContainsKey(entry.Key) || !subscription.Matches(coreObject))
                {
                    continue;
                }
                var modelChanges = new ModelChanges(entry.Key, coreObject.Id, changes);
                if (subscription.NotificationType == NotificationType.Updates)
                {
                    m_Updates.Enqueue(new KeyValuePair<NotificationId, ModelChanges>(entry.Key, modelChanges));
                }
                else if (subscription.NotificationType == NotificationType.Writes)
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
            internal Subscription(NotificationType notificationType, ModelChangeTypes changesOfInterest, Func<ICoreObject, bool> matches, ModelChangedNotificationHandler handler)
            {
                NotificationType = notificationType;
                ChangesOfInterest = changesOfInterest;
                Matches = matches;
                Handler = handler;
            }

            internal NotificationType NotificationType { get; }

            internal ModelChangeTypes ChangesOfInterest { get; }

            internal Func<ICoreObject, bool> Matches { get; }

            internal ModelChangedNotificationHandler Handler { get; }
        }
    }
}
