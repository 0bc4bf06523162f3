/*
 * Forwards attribute changes of core text objects to meta subscriptions, attributing each change
 * to an object the text is linked to. The node holds at most one subscription with the
 * notification service, for its notification type and the CoreText type, and renews it whenever a
 * meta subscription is added or removed. When the service calls back, the model changes become
 * core object changes. Each subscription's description then picks the changes that concern it, and
 * a notification is built and sent only to subscriptions with at least one match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl
{
    internal class CoreTextNotificationNode : INotificationNode
    {
        /// <summary>
        /// Change mask passed to the notification service on every subscribe; it is read only there
        /// and never changed.
        /// </summary>
        private static ModelChangeTypes s_ChangesOfInterest = (ModelChangeTypes)92;

        private readonly ICoreObjectLookup m_CoreObjectLookup;
        private readonly INotificationService m_NotificationService;
        private readonly IList<IMetaSubscription> m_Subscriptions;

        /// <summary>
        /// InvalidId means no service subscription is active; ChangeHandler drops callbacks while
        /// it holds this value.
        /// </summary>
        private NotificationId m_NotificationId = NotificationId.InvalidId;

        public CoreTextNotificationNode(ICoreObjectLookup lookup, INotificationService notificationService,
            NotificationType notificationType)
        {
            m_CoreObjectLookup = lookup;
            m_NotificationService = notificationService;
            m_Subscriptions = new List<IMetaSubscription>();

            // The descriptor is the notification type plus a set holding only the CoreText type
            // id. This is the key the broker builds for core text nodes, so the broker can remove
            // this node by its Descriptor.
            Descriptor =
                NotificationDescriptor.Create(notificationType, new List<TypeId>() {CoreText.TypeId});
        }

        /// <summary>
        /// The broker reads this after RemoveSubscription to decide whether to drop the node from
        /// its dictionary.
        /// </summary>
        public bool IsEmpty => m_Subscriptions.Count == 0;
        public NotificationDescriptor Descriptor { get; }

        public void AddSubscription(IMetaSubscription subscription)
        {
            // A subscription added twice is kept once, and the service subscription is not renewed
            // for the duplicate.
            if (m_Subscriptions.Contains(subscription))
                return;

            m_Subscriptions.Add(subscription);
            Subscribe();
        }

        public void RemoveSubscription(IMetaSubscription subscription)
        {
            // Removing a subscription the node does not hold changes nothing.
            if (!m_Subscriptions.Contains(subscription))
                return;

            m_Subscriptions.Remove(subscription);
            Subscribe();
        }

        public void Suspend()
        {
            throw new NotSupportedException();
        }

        public void Resume(bool sendNotifications)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unsubscribing first stops further service callbacks before the list is emptied.
        /// </summary>
        public void Clear()
        {
            Unsubscribe();
            m_Subscriptions.Clear();
        }

        /// <summary>
        /// Because Unsubscribe runs first, the id is always InvalidId on the next check, so each
        /// call replaces the service subscription with a fresh one instead of adding a second.
        /// </summary>
        private void Subscribe()
        {
            Unsubscribe();

            if (m_NotificationId == NotificationId.InvalidId)
                m_NotificationId = m_NotificationService.SubscribeNotification(Descriptor.TypeOfNotification,
                    s_ChangesOfInterest, CoreText.TypeId,
                    ChangeHandler);
        }

        private void Unsubscribe()
        {
            if (m_NotificationId != NotificationId.InvalidId)
            {
                m_NotificationService.UnsubscribeNotification(m_NotificationId);
                m_NotificationId = NotificationId.InvalidId;
            }
        }

        /// <summary>
        /// Model changes are converted with the lookup and the current id, and only the
        /// notification half of each returned pair is used to send.
        /// </summary>
        private void ChangeHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            if (m_NotificationId == NotificationId.InvalidId)
                return;

            IList<ICoreObjectChange> coreObjectChanges = CoreObjectChange.ToCoreObjectChangesList(
                m_CoreObjectLookup,
                notificationType,
                modelChanges,
                m_NotificationId);

            // All matching runs to completion before the first Notify, because
            // GetSubscriptionsToNotify returns a filled list rather than a lazy sequence.
            foreach (var (key, value) in GetSubscriptionsToNotify(coreObjectChanges))
                value.Notify();
        }

        /// <summary>
        /// For each subscription, the changes are matched against its description and the matches
        /// are gathered into one notification. For example, with three changes of which two match,
        /// the subscription gets one notification holding two core text changes.
        /// </summary>
        private IEnumerable<Tuple<IMetaSubscription, IMetaNotification>> GetSubscriptionsToNotify(
            IList<ICoreObjectChange> coreObjectChanges)
        {
            var tupleList = new List<Tuple<IMetaSubscription, IMetaNotification>>();

            foreach (var subscription in m_Subscriptions)
            {
                var metaDescription = subscription.Description;

                // The notification is created on the first matching change only, so a subscription
                // with no match never creates one.
                var metaNotificationLazy = new Lazy<IMetaNotification>(() => metaDescription.CreateMetaNotification());

                foreach (var coreObjectChange in coreObjectChanges)
                {
                    var coreTextIdentifier = TryGetCoreTextIdentifier(coreObjectChange, metaDescription);
                    if (coreTextIdentifier.Equals(CoreTextIdentifier.None))
                        continue;

                    var notificationObjectId = coreTextIdentifier.NotificationObjectId;
                    var relationId = coreTextIdentifier.RelationId;

                    metaNotificationLazy.Value.AddCoreTextChange(notificationObjectId, relationId);
                }

                // IsValueCreated is true only if some change matched, which keeps non-matching
                // subscriptions out of the result.
                if (metaNotificationLazy.IsValueCreated)
                    tupleList.Add(new Tuple<IMetaSubscription, IMetaNotification>(subscription,
                        metaNotificationLazy.Value));
            }

            return tupleList;
        }

        /// <summary>
        /// Returns None unless the change touches attributes of an ICoreText whose category type is
        /// registered in the description. Otherwise it returns the id of the first object linked
        /// through a registered back relation whose type the description accepts, together with
        /// that relation.
        /// </summary>
        private CoreTextIdentifier TryGetCoreTextIdentifier(ICoreObjectChange coreObjectChange,
            IMetaDescription metaDescription)
        {
            if (!coreObjectChange.IsAttributesChanged)
                return CoreTextIdentifier.None;

            if (!(coreObjectChange.CoreObject is ICoreText coreText))
                return CoreTextIdentifier.None;


            var coreTextCategoryType = coreText.Category.GetObjectType().Id;
            if (!metaDescription.CategorisedCoreTextBackRelations.Keys.Any(a => coreTextCategoryType == a))   // no category registered
                return CoreTextIdentifier.None;

            // The back relations registered for the category are tried in order; one with no
            // linked object or a type outside the subscription is skipped and the next is tried.
            foreach (var relationId in metaDescription.CategorisedCoreTextBackRelations[coreTextCategoryType])
            {
                var coreObject = coreText.GetLinkedObject(relationId);
                if (coreObject == null)
                    continue;

                if (!metaDescription.ValidTypes.Contains(coreObject.GetObjectType().Id))
                    continue;

                return CoreTextIdentifier.Create(coreObject.Id, relationId);
            }

            return CoreTextIdentifier.None;
        }

        /// <summary>
        /// Pairs the object a core text change is reported for with the relation that led to it;
        /// None marks "no match".
        /// </summary>
        private struct CoreTextIdentifier : IEquatable<CoreTextIdentifier>
        {
            public ObjectId NotificationObjectId { get; }
            public RelationId RelationId { get; }

            private CoreTextIdentifier(ObjectId notificationObjectId, RelationId relationId)
            {
                NotificationObjectId = notificationObjectId;
                RelationId = relationId;
            }

            public static CoreTextIdentifier Create(ObjectId notificationObjectId, RelationId relationId)
            {
                return new CoreTextIdentifier(notificationObjectId, relationId);
            }

            public bool Equals(CoreTextIdentifier other)
            {
                // Both parts must match, so a result differs from None as soon as either the
                // object id or the relation is set.
                return NotificationObjectId == other.NotificationObjectId && RelationId == other.RelationId;
            }

            public static CoreTextIdentifier None { get; } =
                new CoreTextIdentifier(ObjectId.Null, RelationId.InvalidId);
        }
    }
}
