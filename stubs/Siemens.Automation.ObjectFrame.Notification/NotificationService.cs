// Stands in for the host framework's object frame notifications: the subscriptions to changes of the
// model (of objects of given types, of given objects) and their delivery. The changes of a
// transaction are delivered when it is committed, each as an Update notification to the
// subscriptions of its kind.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public sealed class NotificationService : INotificationService
    {
        readonly List<Subscription> m_Subscriptions = new List<Subscription>();
        int m_LastId;

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObject coreObject, ModelChangedNotificationHandler handler)
            => Subscribe(notificationType, changesOfInterest, o => o == coreObject, handler);

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObjectCollection coreObjects, ModelChangedNotificationHandler handler)
            => Subscribe(notificationType, changesOfInterest, o => coreObjects.Contains(o), handler);

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, TypeId typeId, ModelChangedNotificationHandler handler)
            => Subscribe(notificationType, changesOfInterest, o => o.GetObjectType().Id == typeId, handler);

        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, IEnumerable<TypeId> typeIds, ModelChangedNotificationHandler handler)
        {
            var types = typeIds.ToList();
            return Subscribe(notificationType, changesOfInterest, o => types.Contains(o.GetObjectType().Id), handler);
        }

        public void UnsubscribeNotification(NotificationId notificationId) => m_Subscriptions.RemoveAll(s => s.Id == notificationId);

        NotificationId Subscribe(NotificationType type, ModelChangeTypes changes, Func<ICoreObject, bool> matches, ModelChangedNotificationHandler handler)
        {
            var id = new NotificationId(++m_LastId);
            m_Subscriptions.Add(new Subscription { Id = id, Type = type, Changes = changes, Matches = matches, Handler = handler });
            return id;
        }

        readonly List<Action> m_Pending = new List<Action>();

        /// <summary>Keeps one change of an object for delivery at the commit.</summary>
        internal void Notify(ModelChangeTypes change, ICoreObject coreObject, ObjectId objectId, IAttributeChange attribute = null, ILinkChange link = null)
        {
            m_Pending.Add(() => Deliver(change, coreObject, objectId, attribute, link));
        }

        /// <summary>Delivers the changes kept, in order.</summary>
        internal void DeliverPending()
        {
            var pending = m_Pending.ToList();
            m_Pending.Clear();
            pending.ForEach(deliver => deliver());
        }

        void Deliver(ModelChangeTypes change, ICoreObject coreObject, ObjectId objectId, IAttributeChange attribute, ILinkChange link)
        {
            foreach (var subscription in m_Subscriptions.Where(s => s.Type == NotificationType.Update && (s.Changes & change) != 0 && s.Matches(coreObject)).ToList())
            {
                var changes = new ObjectChanges(attribute, link);
                subscription.Handler(NotificationType.Update, change, new ModelChanges(subscription.Id, objectId, changes));
            }
        }

        sealed class Subscription
        {
            internal NotificationId Id;
            internal NotificationType Type;
            internal ModelChangeTypes Changes;
            internal Func<ICoreObject, bool> Matches;
            internal ModelChangedNotificationHandler Handler;
        }

        sealed class ModelChanges : IModelChanges
        {
            readonly NotificationId m_Id;
            readonly ObjectId m_Object;
            readonly IObjectChanges m_Changes;

            internal ModelChanges(NotificationId id, ObjectId objectId, IObjectChanges changes)
            {
                m_Id = id;
                m_Object = objectId;
                m_Changes = changes;
            }

            public IEnumerable<ObjectId> GetChangedObjects(NotificationId notificationId) => notificationId == m_Id ? new[] { m_Object } : new ObjectId[0];

            public IObjectChanges GetObjectChanges(ObjectId objectId) => objectId.Id == m_Object.Id ? m_Changes : null;
        }

        sealed class ObjectChanges : IObjectChanges
        {
            readonly IAttributeChange m_Attribute;
            readonly ILinkChange m_Link;

            internal ObjectChanges(IAttributeChange attribute, ILinkChange link)
            {
                m_Attribute = attribute;
                m_Link = link;
            }

            public IList<IAttributeChange> GetChangedAttributes() => m_Attribute == null ? new IAttributeChange[0] : new[] { m_Attribute };

            public IList<ILinkChange> GetChangedLinks() => m_Link == null ? new ILinkChange[0] : new[] { m_Link };
        }
    }
}
