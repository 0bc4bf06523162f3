/*
 * Tracks which objects are linked to one parent object through one relation, so IsMatch can test
 * whether a change concerns a related object. Create reads the current links, and Init subscribes
 * for both write and update notifications on the parent's types and relation. Both subscriptions
 * feed Callback, which adds newly linked ids and tags unlinked ones for removal. Release undoes
 * the two subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification.CoreObject;

namespace Siemens.Welrator.Lang.Common.Notification
{
    internal class RelationFilter: IInstanceFilter
    {
        internal RelationFilter(IMetaNotificationBroker broker, ICoreObjectLookup lookup,
            ObjectDescriptor parent, RelationId relation, IEnumerable<ObjectId> related)
        {
            m_Broker = broker;
            m_Lookup = lookup;
            m_Parent = parent;
            m_Relation = relation;
            // The value is a removal tag: false while the link stands, true once it has been
            // removed and is awaiting the next callback.
            m_Related = new Dictionary<ObjectId, bool>();
            foreach (var id in related)
                m_Related.Add(id, false);
        }

        private void Callback(ICoreObjectNotifications coreObjectNotifications)
        {
            // Ids tagged by the previous callback are dropped first, so an unlinked id still
            // matches in IsMatch until the next notification arrives.
            RemoveTaggedIds();
            foreach (var coreObjectNotification in coreObjectNotifications.ObjectChanges)
            {
                // Only changes to the parent object itself are looked at; a null ChangedObject
                // never matches the parent id.
                if (coreObjectNotification.ChangedObject?.Id != m_Parent.Id) continue;
                foreach (var linkChange in coreObjectNotification.Changes.Relations
                    .Where(linkChange => linkChange.Relation.Id == m_Relation))
                {
                    var relId = linkChange.LinkDestination.Id;
                    if (linkChange.IsAdded)
                    {
                        // Adding clears any pending removal tag, so an id unlinked and relinked
                        // stays in the set.
                        if (m_Related.ContainsKey(relId))
                            m_Related[relId] = false;
                        else
                            m_Related.Add(relId, false);
                    }

                    // When a change is both added and removed, the removal is applied last and
                    // wins.
                    if (linkChange.IsRemoved && m_Related.ContainsKey(relId))
                        m_Related[relId] = true;
                }
            }
        }

        private void RemoveTaggedIds()
        {
            foreach (var id in m_Related.Keys.ToArray())
            {
                if (m_Related[id])
                    m_Related.Remove(id);
            }
        }

        public static RelationFilter Create(IMetaNotificationBroker broker, ICoreObjectLookup lookup,
            ObjectDescriptor parent, RelationId relation)
        {
            var coreObject = lookup.LookupInstance(parent.Id);
            // The ids are copied into the filter inside the using block, before the linked-object
            // collection is disposed.
            using (var linkedObjects = coreObject.GetLinkedObjects(relation, (GetLinkedObjectsFlags)32))
                return new RelationFilter(broker, lookup, parent, relation,
                    linkedObjects.ToArray().Select(linkedObject => linkedObject.Id));
        }

        /// <summary>
        /// Both notification types use the same Callback, each with its own notifications factory,
        /// and both descriptors are limited to the parent's valid types and the one relation.
        /// </summary>
        public void Init()
        {
            Func<CoreObjectNotifications> writeNotificationsFactory =
                () => CoreObjectNotifications.Create(m_Lookup, NotificationType.Writes);
            var writeDescriptor = new MetaDescriptor(() =>
                    new CoreObjectMetaNotification(writeNotificationsFactory, Callback),
                NotificationType.Writes, m_Parent.ValidTypes);
            writeDescriptor.AddLink(m_Relation);
            m_WriteSubscription = m_Broker.Subscribe(writeDescriptor);


            Func<CoreObjectNotifications> updNotificationsFactory =
                () => CoreObjectNotifications.Create(m_Lookup, NotificationType.Updates);
            var updBlDescriptor = new MetaDescriptor(() =>
                    new CoreObjectMetaNotification(updNotificationsFactory, Callback),
                NotificationType.Updates, m_Parent.ValidTypes);
            updBlDescriptor.AddLink(m_Relation);
            m_UpdateBlSubscription = m_Broker.Subscribe(updBlDescriptor);
        }

        public void Release()
        {
            m_Broker.Unsubscribe(m_UpdateBlSubscription);
            m_UpdateBlSubscription = null;
            m_Broker.Unsubscribe(m_WriteSubscription);
            m_WriteSubscription = null;
        }

        /// <summary>
        /// Matches ids that are still linked, plus ids unlinked since the last callback.
        /// </summary>
        public bool IsMatch(ICoreObjectChange coreObjectChange) => m_Related.ContainsKey(coreObjectChange.ObjectId);

        private readonly IMetaNotificationBroker m_Broker;
        private readonly ICoreObjectLookup m_Lookup;
        private readonly ObjectDescriptor m_Parent;
        private readonly RelationId m_Relation;
        private readonly IDictionary<ObjectId, bool> m_Related;
        private IMetaSubscription m_WriteSubscription;
        private IMetaSubscription m_UpdateBlSubscription;
    }
}
