using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// Represents an INotificationBroker.ISubscription which supports
    /// the IChangeBucket.
    /// <para/>
    /// Enables the subscriber to directly receive change information
    /// for an observed Object.
    /// <para/>
    /// Supports IndirectObjectSubscription. If a ModelChange event
    /// affects an indirect Object, a new Subscription will be created
    /// and said Subscription will receive all change notifications
    /// of the indirect Object.
    /// <para/>
    /// Supports refreshing of observations
    /// </summary>
    internal sealed class Subscription : ISubscription
    {
        /// <summary>
        /// CTor
        /// </summary>
        /// <param name="subscriptionId">Id of the Subscription which will be created</param>
        /// <param name="broker">Provides Access to the OF Context</param>
        /// <param name="notificationType">The NotificationType</param>
        /// <param name="subscriptionToken">The SubscriptionToken</param>
        /// <param name="converter">Used to notify observers with specialized notifications</param>
        /// <param name="isDeclarationDataProviderSubscription">Whether the subscription serves a declaration data provider</param>
        /// <param name="validTypes">TypeInfos for validation in the subscriptions</param>
        public Subscription(int subscriptionId, 
                              CoreObjectNotificationBroker broker,
                              NotificationType notificationType,
                              ISubscriptionToken subscriptionToken, NotificationConverter converter,
                              bool isDeclarationDataProviderSubscription,
                              params IObjectTypeInfo[] validTypes)
        {
            m_Broker = broker;
            m_SubscriptionId = subscriptionId;
            SubscriptionTokenValue = subscriptionToken;
            m_NotificationType = notificationType;
            m_Converter = converter;
            ValidTypes = validTypes;
            IsDeclarationDataProviderSubscription = isDeclarationDataProviderSubscription;
        }
        #region ISubscription Interface

        private bool IsDisposed
        {
            get
            {
                // A null broker marks the subscription as disposed; Dispose sets it last, so child
                // cleanup still has the broker.
                return m_Broker == null;
            }
        }

        public IObjectTypeInfo[] ValidTypes
        {
            get;
            private set;
        }

        public bool CanRefresh 
        { 
            // Only subscriptions with a real converter follow link and type changes; the
            // NullConverter disables all indirect subscribing and refreshing.
            get { return m_Converter != NullConverter.Instance; }
        }

        public int Id
        {
            get
            {
                return m_SubscriptionId;
            }
        }

        public NotificationType Notification
        {
            get 
            { 
                return m_NotificationType; 
            }
        }

        public NotificationConverter Converter
        {
            get 
            { 
                return m_Converter;
            }
        }

        public ISubscriptionToken SubscriptionTokenValue
        {
            get; private set;
        }

        public IChangeBucket ChangeBucket
        {
            get 
            {
                // The change bucket is created lazily on first access, using this subscription's
                // notification type.
                if (m_Converter.ChangeBucket == null)
                {
                    m_Converter.InitChangeBucket(Notification);
                }

                return m_Converter.ChangeBucket; 
            }
        }
        
        public void Dispose()
        {
           Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }
            if (disposing)
            {
                // we have to remove the sub-subscriptions:
                foreach (var subscription in m_ChildSubscriptionsMap.Values)
                {
                    m_Broker.Unsubscribe(subscription);
                }
                // Children are unsubscribed first and the map cleared before this subscription
                // unsubscribes itself.
                m_ChildSubscriptionsMap.Clear();

                m_Broker.Unsubscribe(this);
            }
            // we mark this CoreObjectSubscription object as disposed 
            // with this assignment:
            m_Broker = null;
        }

        /// <summary>
        /// An Object was added to a Relation
        /// </summary>
        /// <remarks>
        /// Checks for indirect subscriptions in the parent object and subscribes
        /// to them
        /// </remarks>
        /// <param name="parentId">Id of the Parent the Object was added to</param>
        /// <param name="relationId">Id of the Relation in the Parent</param>
        public void OnLinkAdded(ObjectId parentId, int relationId, bool suspended)
        {
            if (IsDisposed)
            {
                return;
            }
            if (m_Converter == NullConverter.Instance)
            {
                return;
            }

            var coreObject = m_Broker.CoreContext.LookupInstance(parentId);
            if (coreObject == null)
            {
                return;
            }
            // A relation id unknown to the parent's object type is ignored.
            if (!(HasRelation(coreObject, relationId)))
            {
                return;
            }
            var relationDescriptor = m_Converter.HasRelationDescriptor(relationId);

            if (relationDescriptor == null)
            {
                return;
            }

            // Tref relations never get child subscriptions.
            if (relationDescriptor.IsTref)
            {
                return;
            }

            // Multi relations are observed as one collection per parent and relation; an existing
            // one is refreshed instead of subscribed twice.
            if (relationDescriptor.IsMulti)
            {
                var subscriptionToken = new RelationSubscriptionToken(coreObject.Id, relationId);
                if (m_ChildSubscriptionsMap.ContainsKey(subscriptionToken))
                {
                    RefreshSubscription(subscriptionToken);
                    return;
                }
                SubscribeToRelationCollection(coreObject, relationDescriptor, suspended);
            }
            else
            {
                // A single link gets an indirect subscription only when its descriptor has a real
                // converter.
                if (relationDescriptor.Converter == NullConverter.Instance)
                {
                    return;
                }

                var linkedObject = coreObject.GetLinkedObject((RelationId)relationId);
                if (linkedObject != null)
                {
                    // The indirect subscription is kept under the parent's relation token so that
                    // OnLinkRemoved can find it again.
                    var linkToken = new RelationSubscriptionToken(coreObject.Id, relationId);
                    UnsubscribeDerived(linkToken);
                    var subscription = m_Broker.Subscribe(m_NotificationType, relationDescriptor.Converter, linkedObject, suspended, false);
                    m_ChildSubscriptionsMap.Add(linkToken, subscription);
                }
            }
        }

        /// <summary>
        /// Object was removed from a Relation
        /// </summary>
        /// <param name="parentId">Parent from where the Object was removed</param>
        /// <param name="relationId">Relation from where the Object was removed</param>
        public void OnLinkRemoved(ObjectId parentId, int relationId)
        {
            // try to subscribe to relations which were changed after deletion
            if (IsDisposed)
            {
                return;
            }
            if (m_Converter == NullConverter.Instance)
            {
                return;
            }

            // Deleted objects are included because the parent may itself be gone when the link
            // removal is reported.
            var coreObject = m_Broker.CoreContext.LookupInstance(parentId, new LoadParams { ReturnDeletedObjects = true });
            if (coreObject == null)
            {
                return;
            }
            
            var relationDescriptor = m_Converter.HasRelationDescriptor(relationId);

            if (relationDescriptor == null)
            {
                return;
            }

            // if it is a relation, we have to get the old relation Object before it was removed and 
            // we have to create a new subscription. If it is a link, we can remove the subscription
            var relationSubscriptionToken = new RelationSubscriptionToken(coreObject.Id, relationId);
            // A multi relation keeps its collection subscription and is only refreshed; a single
            // link's indirect subscription is dropped.
            if (relationDescriptor.IsMulti)
            {
                if (m_ChildSubscriptionsMap.ContainsKey(relationSubscriptionToken))
                {
                    RefreshSubscription(relationSubscriptionToken);
                    return;
                }
            }
            else
            {
                UnsubscribeDerived(relationSubscriptionToken);
            }
        }

        /// <summary>
        /// A new Object was created on this level
        /// </summary>
        public void OnTypeCreated()
        {
            if (m_Converter == NullConverter.Instance)
            {
                return;
            }

            var modelTypeInfo = m_Converter.ModelTypeDescriptor;
            if (modelTypeInfo == null)
            {
                return;
            }

            // The token is built the same way as in SubscribeToTypeCollection, so both map lookups
            // find the same entry.
            var modelTypeToken = new TypeSubscriptionToken(modelTypeInfo.TypeId, true);
            if (m_ChildSubscriptionsMap.ContainsKey(modelTypeToken))
            {
                RefreshSubscription(modelTypeToken);
                return;
            }
            SubscribeToTypeCollection(modelTypeInfo);
        }
        /// <summary>
        /// Unlike OnTypeCreated, nothing is subscribed when no type subscription exists yet.
        /// </summary>
        public void OnTypeDeleted()
        {
            if (m_Converter == NullConverter.Instance)
            {
                return;
            }

            var modelTypeInfo = m_Converter.ModelTypeDescriptor;
            if (modelTypeInfo == null)
            {
                return;
            }

            var modelTypeToken = new TypeSubscriptionToken(modelTypeInfo.TypeId, true);
            // Deleting an object only refreshes an existing type subscription; none is created
            // here.
            if (m_ChildSubscriptionsMap.ContainsKey(modelTypeToken))
            {
                RefreshSubscription(modelTypeToken);
                return;
            }
        }

        public void ObjectCreatedViaLinkChange(ObjectId coreObjectId, bool suspended)
        {
            if (m_Converter == NullConverter.Instance)
            {
                return;
            }

            // Each observed relation of the new object is treated as a freshly added link, so
            // nested subscriptions are created at once.
            foreach (var relationDescriptor in m_Converter.RelationDescriptors.Values)
            {
                OnLinkAdded(coreObjectId, relationDescriptor.ObservedRelation, suspended );
            }
        }

        public void ObjectDeletedViaLinkChange(ObjectId coreObjectId)
        {
            if (m_Converter == NullConverter.Instance)
            {
                return;
            }

            // Each observed relation is handled as a removed link, dropping or refreshing child
            // subscriptions.
            foreach (var relationDescriptor in m_Converter.RelationDescriptors.Values)
            {
                OnLinkRemoved(coreObjectId, relationDescriptor.ObservedRelation);
            }
        }
        
        public void Notify()
        {
            m_Converter.Notify();                                        
        }

        public void Clear()
        {
            m_Converter.Clear();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return
                string.Format("SubId: {0} NotifType: {1} PriConv: {2}",
                                    m_SubscriptionId, m_NotificationType, m_Converter);
        }
        #endregion
        #region private

        private static bool HasRelation(ICoreObject coreObject, int relationId)
        {
            // Compares the raw relation id against the type's relation infos, e.g. relationId 5
            // matches a relation info whose Id.Id is 5.
            return coreObject.GetObjectType().GetRelations().Cast<IRelationInfo>().Any(d => d.Id.Id == relationId);
        }

        private void SubscribeToIndirectObject(ICoreObject coreObject, NotificationConverter notificationConverter, bool suspended)
        {
            var subscriptionToken = new ObjectSubscriptionToken(coreObject.Id);
            if (m_ChildSubscriptionsMap.ContainsKey(subscriptionToken))
            {
                RefreshSubscription(subscriptionToken);
                return;
            }
            var subscription = m_Broker.Subscribe(m_NotificationType, notificationConverter, coreObject, suspended, false);
            m_ChildSubscriptionsMap.Add(subscriptionToken, subscription);
        }

        private void RefreshSubscription(ISubscriptionToken subscriptionToken)
        {
            ISubscription subscription;
            if (m_ChildSubscriptionsMap.TryGetValue(subscriptionToken, out subscription))
            {
                m_Broker.RefreshSubscriptionNode(subscription);
            }
        }

        private void SubscribeToRelationCollection(ICoreObject parent, RelationDescriptor relationDescriptor, bool suspended)
        {
            var relation = relationDescriptor.ObservedRelation;
            var subscriptionToken = new RelationSubscriptionToken(parent.Id, relation);
            var subscription = m_Broker.Subscribe(m_NotificationType, relationDescriptor.Converter,
                                                  parent, relation, relationDescriptor.ValidTypeInfos, suspended, IsDeclarationDataProviderSubscription);
            m_ChildSubscriptionsMap.Add(subscriptionToken, subscription);
        }

        private void SubscribeToTypeCollection(ModelTypeDescriptor typeDescriptor)
        {
            var subscriptionToken = new TypeSubscriptionToken(typeDescriptor.TypeId, true);
            // Type subscriptions carry no parent object or suspended flag, unlike relation and
            // object subscriptions.
            var subscription = m_Broker.Subscribe(m_NotificationType, subscriptionToken, typeDescriptor.Converter,  typeDescriptor.ValidTypeInfos);
            m_ChildSubscriptionsMap.Add(subscriptionToken, subscription);
        }

        private void UnsubscribeDerived(ISubscriptionToken token)
        {
            ISubscription subscription;
            // After disposal the map has already been cleared and the broker is null, so nothing
            // is left to remove.
            if (IsDisposed)
            {
                return;
            }
            if (!m_ChildSubscriptionsMap.TryGetValue(token, out subscription))
            {
                return;
            }
            m_Broker.Unsubscribe(subscription);
            m_ChildSubscriptionsMap.Remove(token);
        }

        #endregion

        private CoreObjectNotificationBroker m_Broker;
        private readonly int m_SubscriptionId;
        private readonly NotificationType m_NotificationType;
        private readonly NotificationConverter m_Converter;

        private readonly Dictionary<ISubscriptionToken, ISubscription> m_ChildSubscriptionsMap 
            = new Dictionary<ISubscriptionToken, ISubscription>();

        internal bool IsDeclarationDataProviderSubscription { get; private set; }
    }
}
