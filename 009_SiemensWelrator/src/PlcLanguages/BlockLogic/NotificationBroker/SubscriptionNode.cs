/*
 * Keeps, for one subscription token, indexes of subscriptions by attribute set and property name
 * and by relation id, and turns core object changes into the subscriptions that must be told.
 * Derived classes supply the Subscribe, Unsubscribe and pre/post hooks; AddSubscription, Merge and
 * RemoveSubscription keep the indexes and the by-id table in step. GetSubscriptionsToNotify and
 * UpdateLinkChanges route each change through the indexes, fill each matching subscription's
 * ChangeBucket or call its link callbacks, and return the hits. Suspend and Resume hold back
 * notification, and Resume schedules the held subscriptions to be notified at the end of the
 * current transaction, data-provider subscriptions first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.SharedServices.Transactions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// Base for nodes that group subscriptions under one token; disposal runs the derived
    /// Unsubscribe once and then drops the notification service.
    /// </summary>
    abstract class SubscriptionNode : IDisposable
    {
        #region Fields
        /// <summary>
        /// Set by Dispose(bool); once true, further Dispose calls and RemoveSubscription return at
        /// once.
        /// </summary>
        private bool m_Disposed;
        private readonly CoreObjectNotificationBroker m_Broker;
        private readonly ISubscriptionToken m_SubscriptionToken;

        private INotificationService m_NotificationService;

        /// <summary>
        /// Attribute set id to property name to subscription id to subscription. An empty property
        /// name is a wildcard for its attribute set, and set id 0 with an empty name is matched
        /// against every attribute change.
        /// </summary>
        private readonly IDictionary<int, IDictionary<string, IDictionary<int, Subscription>>> m_AttrSubscriptions = new Dictionary<int, IDictionary<string, IDictionary<int, Subscription>>>();
        /// <summary>
        /// Relation id to subscription id to subscription; keys come from
        /// RelationDescriptor.ObservedRelation.
        /// </summary>
        private readonly IDictionary<int, IDictionary<int, Subscription>> m_RelationSubscriptions = new Dictionary<int, IDictionary<int, Subscription>>();
        /// <summary>
        /// Every registered subscription by id, including those indexed only for creation or
        /// deletion; IsEmpty and the create, delete and change filters read it.
        /// </summary>
        private readonly IDictionary<int, Subscription> m_Subscriptions = new Dictionary<int, Subscription>();
        /// <summary>
        /// Only drained here: Resume either notifies or clears its entries and then empties it.
        /// </summary>
        private readonly IList<Subscription> m_SuspendedSubscriptions = new List<Subscription>();

        /// <summary>
        /// Read by ShouldSubscriptionBeSuspended, which derived code and the relation paths pass on
        /// to OnLinkAdded.
        /// </summary>
        private bool m_IsSuspended;
        /// <summary>
        /// When true while suspended, declaration data-provider subscriptions are not treated as
        /// suspended.
        /// </summary>
        private bool m_IgnoreDeclarationDataProviderSuspension;
        #endregion
        #region Properties
        protected CoreObjectNotificationBroker Broker
        {
            get { return m_Broker;}
        }

        protected INotificationService NotificationService
        {
            get { return m_NotificationService; }
        }
        protected IDictionary<int, Subscription> Subscriptions
        {
            get{ return m_Subscriptions; }
        }

        protected IDictionary<int, IDictionary<int, Subscription>> RelationSubscriptions
        {
            get { return m_RelationSubscriptions; }
        }

        /// <summary>
        /// returns all ObjectIds of Objects for which this subscription exists
        /// </summary>
        public abstract IEnumerable<ObjectId> ObservedObjectIds { get; }

        public ISubscriptionToken SubscriptionToken
        {
            get { return m_SubscriptionToken; }
        }

        protected bool IsSuspended
        {
            get
            {
                return m_IsSuspended;
            }

        }

        protected bool IgnoreDeclarationDataProviderSuspension
        {
            get
            {
                return m_IgnoreDeclarationDataProviderSuspension;
            }
        }

        protected IList<Subscription> SuspendedSubscriptions
        {
            get
            {
                return m_SuspendedSubscriptions;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The node can start suspended; the data-provider exemption always starts off and is only
        /// set by Suspend.
        /// </summary>
        protected SubscriptionNode(CoreObjectNotificationBroker broker, ISubscriptionToken subscriptionToken,
            INotificationService notificationService, bool suspended)
        {
            m_Broker = broker;
            m_SubscriptionToken = subscriptionToken;
            m_NotificationService = notificationService;

            m_IsSuspended = suspended;
            m_IgnoreDeclarationDataProviderSuspension = false;
        }

        #endregion
        #region Methods
         /// <summary>
        /// Disposes and undoes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this instance resp. free the allocated resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Makes disposal idempotent, so Unsubscribe runs at most once.
            if (m_Disposed)
                return;

            // Unsubscribe only runs on an explicit Dispose; with disposing false the service
            // reference is still dropped and the node marked disposed.
            if (disposing)
            {
                Unsubscribe();
            }

            m_NotificationService = null;

            m_Disposed = true;
        }
        /// <summary>
        /// refresh all subscriptions after project change
        /// </summary>
        public abstract void RefreshSubscriptions();

        protected abstract void PreAddSubscription(Subscription subscription);

        protected abstract void PostAddSubscription(Subscription subscription);

        protected abstract void PreRemoveSubscription(Subscription subscription);

        protected abstract void PostRemoveSubscription(Subscription subscription);

        protected abstract void Subscribe();

        protected abstract void Unsubscribe();

        /// <summary>
        /// Registers a subscription in every index its converter asks for, between the derived Pre
        /// and Post hooks. A duplicate id leaves the first registered instance in each table. A
        /// subscription with neither creation nor deletion flags and no observed properties or
        /// relations ends up in no table at all.
        /// </summary>
        public void AddSubscription(Subscription subscription)
        {
            PreAddSubscription(subscription);

            NotificationConverter converter = subscription.Converter;

            // Creation or deletion interest needs no attribute or relation index; the by-id table
            // is enough for GetCreateSubscriptions and GetDeleteSubscriptions.
            if (converter.NotifyCreation || converter.NotifyDeletion)
            {
                if (!m_Subscriptions.ContainsKey(subscription.Id))
                {
                    m_Subscriptions.Add(subscription.Id, subscription);
                }
            }

            // Each attribute set id maps to its list of property names, and each pair gets its own
            // index entry.
            foreach (KeyValuePair<int, IList<string>> observedAttributes in converter.SubscriptionProperties)
            {
                int attributeSetId = observedAttributes.Key;
                foreach (string propertyName in observedAttributes.Value)
                {
                    AddSubscription(subscription, attributeSetId, propertyName);
                }
            }

            // Each relation entry also reports links of the already observed objects through
            // OnLinkAdded.
            foreach (var relationDescriptor in converter.RelationDescriptors.Values)
            {
                AddSubscription(subscription, relationDescriptor);
            }

            PostAddSubscription(subscription);
        }

        /// <summary>
        /// Counts the by-id table, so a node holding only relation or attribute subscriptions is
        /// still non-empty, since those are also added by id.
        /// </summary>
        public bool IsEmpty()
        {
            return m_Subscriptions.Count == 0;
        }

        /// <summary>
        /// Re-adds each subscription of the other node through AddSubscription, so this node's
        /// hooks run and duplicates by id are skipped; the other node keeps its subscriptions. The
        /// self check prevents adding to the dictionary being enumerated.
        /// </summary>
        public void Merge(SubscriptionNode subscriptionNode)
        {
            if (this == subscriptionNode)
            {
                return;
            }
            foreach (Subscription subscription in subscriptionNode.m_Subscriptions.Values)
            {
                AddSubscription(subscription);
            }
        }

        /// <summary>
        /// Only sets flags; what gets held back is decided by callers through IsSuspended and
        /// ShouldSubscriptionBeSuspended.
        /// </summary>
        public void Suspend(bool excludeDeclarationDataProvider)
        {
            m_IgnoreDeclarationDataProviderSuspension = excludeDeclarationDataProvider;
            m_IsSuspended = true;
        }

        /// <summary>
        /// Flags are reset before notifying so that code reached from here sees the node as running
        /// again.
        /// </summary>
        public void Resume(bool sendNotifications)
        {
            m_IgnoreDeclarationDataProviderSuspension = false;
            m_IsSuspended = false;

            if (sendNotifications)
            {
                // The partition builds two new lists, so clearing m_SuspendedSubscriptions at the
                // end does not empty the collections handed to the deferred callbacks.
                IEnumerable<Subscription> suspendedDataProviderSubscriptions = ExtractDataProviderSubscriptions(m_SuspendedSubscriptions,
                    out IEnumerable<Subscription> suspendedNormalSubscriptions);

                // DataProviderSubscriptions are notified separately from the other subscriptions.
                NotifySubscriptions(suspendedDataProviderSubscriptions);

                // Scheduled after the data-provider batch, so the transaction manager receives the
                // two callbacks in that order.
                NotifySubscriptions(suspendedNormalSubscriptions);
            }
            else
            {
                // Without notifications the pending change data of each held subscription is
                // discarded.
                foreach (Subscription subscription in m_SuspendedSubscriptions)
                {
                    subscription.Clear();
                }
            }
            m_SuspendedSubscriptions.Clear();
        }

        /// <summary>
        /// Notification is deferred: the transaction manager later calls back with the same
        /// enumerable as its data argument.
        /// </summary>
        protected void NotifySubscriptions(IEnumerable<Subscription> subscriptions)
        {
            m_Broker.SplTransactionManager.NotifyAtEndOfTransaction
                (
                NotifySubscriptionsAtEndOfTransaction,
                subscriptions
                );
        }

        private void NotifySubscriptionsAtEndOfTransaction(Object data)
        {
            // Null data or any other type fails the pattern and throws; a lazy enumerable passed
            // in is only enumerated at this point.
            if (!(data is IEnumerable<Subscription> subscriptions))
            {
                throw new InvalidOperationException();
            }
            foreach (Subscription subscription in subscriptions)
            {
                subscription.Notify();
            }
        }

        /// <summary>
        /// Splits by IsDeclarationDataProviderSubscription, keeping input order in both lists; for
        /// example [A(dp), B, C(dp)] gives [A, C] returned and [B] out.
        /// </summary>
        protected IEnumerable<Subscription> ExtractDataProviderSubscriptions(IEnumerable<Subscription> allSubscriptions,
            out IEnumerable<Subscription> subscriptions)
        {
            List<Subscription> dataProviderSubscriptions = new List<Subscription>();
            List<Subscription> normalSubscriptions = new List<Subscription>();
            foreach (Subscription currSubscription in allSubscriptions)
            {
                if (currSubscription.IsDeclarationDataProviderSubscription)
                {
                    dataProviderSubscriptions.Add(currSubscription);
                }
                else
                {
                    normalSubscriptions.Add(currSubscription);
                }
            }

            subscriptions = normalSubscriptions;
            return dataProviderSubscriptions;
        }

        /// <summary>
        /// An unknown id or a disposed node is a no-op, and the hooks only run for a known id.
        /// </summary>
        public void RemoveSubscription(int subscriptionId)
        {
            if (m_Disposed)
                return;

            if (!m_Subscriptions.ContainsKey(subscriptionId))
            {
                return;
            }

            var removedSubscription = m_Subscriptions[subscriptionId];

            PreRemoveSubscription(removedSubscription);

            // remove Attribute Subscription
            List<int> listOfAttributeEntriesToRemove = new List<int>();
            foreach (KeyValuePair<int, IDictionary<string, IDictionary<int, Subscription>>> item in m_AttrSubscriptions)
            {
                List<string> listOfPropNamesToRemove = new List<string>();
                int attributeSetId = item.Key;
                IDictionary<string, IDictionary<int, Subscription>> attributeContent = item.Value;
                foreach (var attributeSubscription in attributeContent)
                {
                    string attributeName = attributeSubscription.Key;
                    IDictionary<int, Subscription> subscriptions = attributeSubscription.Value;
                    // Removing from the inner table is allowed here, since only the outer
                    // property-name table is being enumerated.
                    if (subscriptions.ContainsKey(subscriptionId))
                    {
                        subscriptions.Remove(subscriptionId);
                    }

                    // Property entries left empty are pruned, then attribute sets left empty, so
                    // the indexes hold no empty tables.
                    if (subscriptions.Count == 0)
                    {
                        listOfPropNamesToRemove.Add(attributeName);
                    }
                }

                foreach (string attrName in listOfPropNamesToRemove)
                {
                    attributeContent.Remove(attrName);
                }

                if (attributeContent.Count == 0)
                {
                    listOfAttributeEntriesToRemove.Add(attributeSetId);
                }
            }

            foreach (int id in listOfAttributeEntriesToRemove)
            {
                m_AttrSubscriptions.Remove(id);
            }

            // remove Relation Subscription
            List<int> listOfRelationEntriesToRemove = new List<int>();
            foreach (KeyValuePair<int, IDictionary<int, Subscription>> item in m_RelationSubscriptions)
            {
                // Remove returns false for an absent key, so no ContainsKey check is needed.
                item.Value.Remove(subscriptionId);
                if (item.Value.Count == 0)
                {
                    listOfRelationEntriesToRemove.Add(item.Key);
                }
            }

            foreach (int id in listOfRelationEntriesToRemove)
            {
                m_RelationSubscriptions.Remove(id);
            }

            // Removed from the by-id table last, so PreRemoveSubscription still sees it
            // registered.
            m_Subscriptions.Remove(subscriptionId);

            PostRemoveSubscription(removedSubscription);
        }

        /// <summary>
        /// Builds indexes for a subscription for a specific attribute set
        /// </summary>
        /// <param name="subscription"></param>
        /// <param name="attributeSetTypeId"></param>
        /// <param name="propertyName"></param>
        private void AddSubscription(Subscription subscription, int attributeSetTypeId, string propertyName)
        {
            if (subscription == null)
            {
                throw new System.ArgumentNullException("subscription");
            }

            // Creates the missing levels on demand: a new set id gets both a property table and an
            // id table, a known set with a new name gets an id table.
            if (m_AttrSubscriptions.ContainsKey(attributeSetTypeId))
            {
                if (m_AttrSubscriptions[attributeSetTypeId].ContainsKey(propertyName))
                {
                    IDictionary<int, Subscription> subscriptions = m_AttrSubscriptions[attributeSetTypeId][propertyName];
                    if (!subscriptions.ContainsKey(subscription.Id))
                    {
                        subscriptions.Add(subscription.Id, subscription);
                    }
                }
                else
                {
                    Dictionary<int, Subscription> attributeDict = new Dictionary<int, Subscription> { { subscription.Id, subscription } };
                    m_AttrSubscriptions[attributeSetTypeId].Add(propertyName, attributeDict);
                }
            }
            else
            {
                var subscriptions = new Dictionary<int, Subscription> { { subscription.Id, subscription } };
                var attrDict = new Dictionary<string, IDictionary<int, Subscription>> { { propertyName, subscriptions } };
                m_AttrSubscriptions.Add(attributeSetTypeId, attrDict);
            }
            // Attribute-indexed subscriptions are also kept by id, which GetChangeSubscriptions
            // requires before it will match them.
            if (!m_Subscriptions.ContainsKey(subscription.Id))
            {
                m_Subscriptions.Add(subscription.Id, subscription);
            }
        }

        /// <summary>
        /// Applies link changes of one object change to the relation subscriptions passed in: on
        /// Insert an added link is reported with the suspension state, on Update always
        /// unsuspended, and a removed link only on Delete. Precondition: each subscription found
        /// under a relation id has a descriptor under that id, otherwise the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        protected void UpdateLinkChanges(ICoreObjectChange coreObjectChange, IDictionary<int, IDictionary<int, Subscription>> relationSubscriptions)
        {
            // Per subscription, the object ids and relation ids already handled in this call; both
            // are checked together to skip repeats.
            Dictionary<Subscription, HashSet<ObjectId>> objectIdsConsidered = new Dictionary<Subscription, HashSet<ObjectId>>();
            Dictionary<Subscription, HashSet<int>> relationIdsConsidered = new Dictionary<Subscription, HashSet<int>>();

            foreach (ILinkChange changedLink in coreObjectChange.GetChangedLinks())
            {
                int linkId = changedLink.Relation.Id.Id;
                if (relationSubscriptions.ContainsKey(linkId))
                {
                    foreach (Subscription currRelSub in relationSubscriptions[linkId].Values)
                    {
                        // A destination of a non-matching type is skipped; an empty or null type
                        // list accepts any destination.
                        if (!IsOfValidType(currRelSub.Converter.RelationDescriptors[linkId].ValidTypeInfos, changedLink.LinkDestination) ||
                            IsObjectAndRelationAlreadyConsidered(coreObjectChange, linkId, currRelSub, objectIdsConsidered, relationIdsConsidered))
                        {
                            continue;
                        }

                        if (changedLink.IsAdded)
                        {
                            if (coreObjectChange.Notification == NotificationType.Insert)
                            {
                                currRelSub.OnLinkAdded(coreObjectChange.ObjectId, linkId, ShouldSubscriptionBeSuspended(currRelSub));
                            }
                            else if (coreObjectChange.Notification == NotificationType.Update)
                            {
                                currRelSub.OnLinkAdded(coreObjectChange.ObjectId, linkId, false);
                            }
                        }
                        // An added link on Delete and a removed link on Insert or Update produce
                        // no callback.
                        if (changedLink.IsRemoved && coreObjectChange.Notification == NotificationType.Delete)
                        {
                            currRelSub.OnLinkRemoved(coreObjectChange.ObjectId, linkId);
                        }

                        // Marks the pair as handled even when no callback fired, so a second
                        // change of the same relation for the same object is skipped.
                        if (objectIdsConsidered.TryGetValue(currRelSub, out HashSet<ObjectId> consideredObjectIds))
                        {
                            consideredObjectIds.Add(coreObjectChange.ObjectId);
                            relationIdsConsidered[currRelSub].Add(linkId);
                        }
                        else
                        {
                            objectIdsConsidered[currRelSub] = new HashSet<ObjectId> { coreObjectChange.ObjectId };
                            relationIdsConsidered[currRelSub] = new HashSet<int> { linkId };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when both sets exist and contain the values; since the object id is fixed
        /// within one UpdateLinkChanges call, this acts as a per-relation check.
        /// </summary>
        private static bool IsObjectAndRelationAlreadyConsidered(ICoreObjectChange coreObjectChange, int relationId, Subscription currRelSub,
            Dictionary<Subscription, HashSet<ObjectId>> objectIdsConsidered, Dictionary<Subscription, HashSet<int>> relationIdsConsidered)
        {
            objectIdsConsidered.TryGetValue(currRelSub, out HashSet<ObjectId> consideredObjectIds);
            relationIdsConsidered.TryGetValue(currRelSub, out HashSet<int> consideredRelationIds);
            return consideredObjectIds != null
                && consideredRelationIds != null
                && consideredObjectIds.Contains(coreObjectChange.ObjectId)
                && consideredRelationIds.Contains(relationId);
        }

        /// <summary>
        /// Collects the subscriptions affected by one change, adding the change data to each one's
        /// ChangeBucket as a side effect. A live object is checked for creation, attribute changes
        /// and link changes in that order; a deleted one only for deletion. The result holds each
        /// subscription once in order of first match, although its bucket gets one entry per
        /// matching table.
        /// </summary>
        protected IEnumerable<Subscription> GetSubscriptionsToNotify(ICoreObjectChange coreObjectChange)
        {
            NotificationType notificationType = coreObjectChange.Notification;
            ICoreObject currentCoreObj = coreObjectChange.CoreObject;
            List<Subscription> retSubscriptions = new List<Subscription>();
            // A null CoreObject is taken as the deleted case; if the change is neither, the list
            // returned is empty.
            if (currentCoreObj != null)
            {
                IObjectTypeInfo typeInfo = currentCoreObj.GetObjectType();
                // all subscriptions for creation
                if (coreObjectChange.IsCreated)
                {
                    // get creation subscription
                    foreach (Subscription subscription in GetCreateSubscriptions(notificationType, typeInfo))
                    {
                        subscription.ChangeBucket.AddCreation(currentCoreObj);
                        if (!retSubscriptions.Contains(subscription))
                        {
                            retSubscriptions.Add(subscription);
                        }
                    }
                }

                // all subscriptions for attribute changes
                if (coreObjectChange.IsAttributesChanged && m_AttrSubscriptions.Count > 0)
                {
                    foreach (IAttributeChange attrChange in coreObjectChange.GetChangedAttributes())
                    {
                        AttributeSetId attrSetId = attrChange.AttributeSetInfo.Id;
                        string propName = attrChange.AttributeName;
                        // One wrapper per attribute change, shared by all three lookups below.
                        var safeAttrChange = new SimpleSafeAttributeChange(coreObjectChange.InvalidationHandle, attrChange);
                        // get property manager for Simatic Languages index  (AttributeSetId, PropertyName)
                        if (m_AttrSubscriptions.TryGetValue((int)attrSetId, out IDictionary<string, IDictionary<int, Subscription>> propManager))
                        {
                            // get subscriptions for specific property name
                            if (propManager.TryGetValue(propName, out IDictionary<int, Subscription> subscrTable))
                            {
                                ICollection<Subscription> subscriptions = subscrTable.Values;
                                foreach (Subscription subscription in GetChangeSubscriptions(subscriptions, notificationType, typeInfo))
                                {
                                    subscription.ChangeBucket.Add(currentCoreObj, safeAttrChange);
                                    if (!retSubscriptions.Contains(subscription))
                                    {
                                        retSubscriptions.Add(subscription);
                                    }
                                }
                            }

                            // get wild card subscription (for each object)
                            if (propManager.TryGetValue(string.Empty, out IDictionary<int, Subscription> wildCardSubscrTable))
                            {
                                ICollection<Subscription> subscriptions = wildCardSubscrTable.Values;
                                foreach (Subscription subscription in GetChangeSubscriptions(subscriptions, notificationType, typeInfo))
                                {
                                    subscription.ChangeBucket.Add(currentCoreObj, safeAttrChange);
                                    if (!retSubscriptions.Contains(subscription))
                                    {
                                        retSubscriptions.Add(subscription);
                                    }
                                }
                            }
                        }

                        // get wild card subscription (for each object)
                        if (m_AttrSubscriptions.ContainsKey(0))  // id of CoreObject
                        {
                            propManager = m_AttrSubscriptions[0];
                            if (propManager.ContainsKey(string.Empty))
                            {
                                ICollection<Subscription> subscriptions = propManager[string.Empty].Values;
                                foreach (Subscription subscription in GetChangeSubscriptions(subscriptions, notificationType, typeInfo))
                                {
                                    subscription.ChangeBucket.Add(currentCoreObj, safeAttrChange);
                                    if (!retSubscriptions.Contains(subscription))
                                    {
                                        retSubscriptions.Add(subscription);
                                    }
                                }
                            }
                        }
                    }
                }

                // all subscriptions for link changes
                if (coreObjectChange.IsLinksChanged && m_RelationSubscriptions.Count > 0)
                {
                    foreach (ILinkChange linkchange in coreObjectChange.GetChangedLinks())
                    {
                        // look for a deleted reference that is also created. We have to dismiss these otherwise
                        // we may produce duplicate Links in the Changes
                        if (IsAddedLinkOfCreatedAndDeletedTref(linkchange))
                        {
                            continue;
                        }
                        int linkid = linkchange.Relation.Id.Id;
                        ICoreObject linkDestination = linkchange.LinkDestination;
                        /* get relation subscriptions for relation destination.*/
                        if (m_RelationSubscriptions.ContainsKey(linkid))
                        {
                            var relationSubscriptions = m_RelationSubscriptions[linkid].Values;
                            // Filtered by notification type, reference kind and destination type
                            // before the link change is recorded.
                            foreach (Subscription subscription in
                                GetLinkSubscriptions(relationSubscriptions, notificationType, linkDestination, linkid))
                            {
                                subscription.ChangeBucket.Add(currentCoreObj, linkchange);
                                if (!retSubscriptions.Contains(subscription))
                                {
                                    retSubscriptions.Add(subscription);
                                }
                            }
                        }
                    }
                }
            }
            else if (coreObjectChange.IsDeleted)
            {
                // With no deleted object there is no type to filter on, so nothing is notified.
                ICoreObject deletedCoreObject = coreObjectChange.GetDeletedCoreObject();
                if (deletedCoreObject == null)
                {
                    return retSubscriptions;
                }
                foreach (Subscription subscription in GetDeleteSubscriptions(notificationType,
                    deletedCoreObject.GetObjectType()))
                {
                    subscription.ChangeBucket.AddDeletion(deletedCoreObject);
                    if (!retSubscriptions.Contains(subscription))
                    {
                        retSubscriptions.Add(subscription);
                    }
                }
            }

            return retSubscriptions;
        }

        /// <summary>
        /// Only added links are dismissed; a removed link to such a reference is still processed.
        /// </summary>
        private static bool IsAddedLinkOfCreatedAndDeletedTref(ILinkChange linkChange)
        {
            if (!linkChange.IsAdded)
            {
                return false;
            }
            ICoreObject linkDestination = linkChange.LinkDestination;
            // sometimes a reference can be short created and deleted before this object is really
            // created or deleted.
            return linkDestination.IsTRef && linkDestination.IsCreated && linkDestination.IsDeleted;
        }

        /// <summary>
        /// Builds indexes for a subscription for a specific LinkedObject
        /// </summary>
        /// <param name="subscription"></param>
        /// <param name="relationDescriptor"></param>
        private void AddSubscription(Subscription subscription, RelationDescriptor relationDescriptor)
        {
            if (subscription == null)
            {
                throw new System.ArgumentNullException("subscription");
            }

            // The index key is the descriptor's observed relation, which GetLinkSubscriptions and
            // UpdateLinkChanges later look up as the link's relation id.
            int relationId = relationDescriptor.ObservedRelation;
            
            if (m_RelationSubscriptions.TryGetValue(relationId, out IDictionary<int, Subscription> subscrTable))
            {
                if (!subscrTable.ContainsKey(subscription.Id))
                {
                    subscrTable.Add(subscription.Id, subscription);
                }
            }
            else
            { 
                Dictionary<int, Subscription> linkObjDict = new Dictionary<int, Subscription> { { subscription.Id, subscription } };
                m_RelationSubscriptions.Add(relationId, linkObjDict);
            }
            if (!m_Subscriptions.ContainsKey(subscription.Id))
            {
                m_Subscriptions.Add(subscription.Id, subscription);
            }

            // Reports each object already observed as linked through the new relation, suspended
            // if the node is suspended and the subscription is not exempt.
            foreach (ObjectId observedCoreObjectId in ObservedObjectIds)
            {
                subscription.OnLinkAdded(observedCoreObjectId, relationId, ShouldSubscriptionBeSuspended(subscription));
            }
        }

        /// <summary>
        /// get all required subscriptions for a create event
        /// </summary>
        /// <returns>IEnumerable<Subscription of type <see cref="Subscription"/> </returns>
        private IEnumerable<Subscription> GetCreateSubscriptions(NotificationType notificationType, IObjectTypeInfo objectTypeInfo)
        {
            // Lazy query over the by-id table: notification type must match, NotifyCreation must
            // be set and the object type must fit the subscription's valid types.
            return m_Subscriptions.Values.Where(subscription => (subscription.Notification == notificationType
                                                                        // Check if we must be notified about creation
                                                                        && subscription.Converter.NotifyCreation
                                                                        // Check ValidTypes
                                                                        && TypeInfoExtension.IsTypeValid(subscription.ValidTypes, objectTypeInfo)));
        }

        /// <summary>
        /// get all required subscriptions for a change event
        /// </summary>
        /// <param name="subscriptions"></param>
        /// <param name="notificationType"></param>
        /// <param name="objectTypeInfo"></param>
        /// <returns>IEnumerable<Subscription of type <see cref="Subscription"/> </returns>
        private IEnumerable<Subscription> GetChangeSubscriptions(IEnumerable<Subscription> subscriptions, NotificationType notificationType, IObjectTypeInfo objectTypeInfo)
        {
            // The by-id check drops any index entry whose subscription is no longer registered;
            // evaluation is lazy, per enumeration.
            return subscriptions.Where(subscription => m_Subscriptions.ContainsKey(subscription.Id))
                .Where(subscription => subscription.Notification == notificationType)
                .Where(subscription => TypeInfoExtension.IsTypeValid(subscription.ValidTypes, objectTypeInfo));
        }

        private IEnumerable<Subscription> GetLinkSubscriptions(IEnumerable<Subscription> relationSubscriptions, NotificationType notificationType,
            ICoreObject relationObject, int relationId)
        {
            // A subscription matches only if its descriptor for this relation has the same
            // reference kind as the destination and the destination has an accepted type.
            return from currRelSub in relationSubscriptions
                   let converter = currRelSub.Converter
                   where currRelSub.Notification == notificationType
                   && converter.RelationDescriptors.ContainsKey(relationId)
                   && converter.RelationDescriptors[relationId].IsTref == relationObject.IsTRef
                   where IsOfValidType(converter.RelationDescriptors[relationId].ValidTypeInfos, relationObject)
                   select currRelSub;
        }

        /// <summary>
        /// Null or empty means unrestricted; for example, with [T1, T2] a destination must be of T1
        /// or T2 per IsTypeOf.
        /// </summary>
        private static bool IsOfValidType(IObjectTypeInfo[] validTypes, ICoreObject relationObject)
        {
            return validTypes == null || validTypes.Length == 0 || validTypes.Any(relationObject.IsTypeOf);
        }

        private IEnumerable<Subscription> GetDeleteSubscriptions(NotificationType notificationType, IObjectTypeInfo objectTypeInfo)
        {
            // Same filters as GetCreateSubscriptions, but requiring NotifyDeletion and using the
            // deleted object's type.
            return m_Subscriptions.Values.Where(subscription => (subscription.Notification == notificationType
                                                                        // Check if we must be notified about deletion
                                                                        && subscription.Converter.NotifyDeletion
                                                                        // Check ValidTypes
                                                                        && TypeInfoExtension.IsTypeValid(subscription.ValidTypes, objectTypeInfo)));
        }

        /// <summary>
        /// The counts are of attribute set entries and relation entries, not of subscriptions, for
        /// example "token ASub: 2 RSub: 1".
        /// </summary>
        public override string ToString()
        {
            StringBuilder retVal = new StringBuilder(m_SubscriptionToken.ToString());
            retVal.Append(" ASub: " + m_AttrSubscriptions.Count.ToString());
            retVal.Append(" RSub: " + m_RelationSubscriptions.Count.ToString());
            return retVal.ToString();
        }

        /// <summary>
        /// Not suspended gives false; while suspended, only a data-provider subscription with the
        /// exemption active gives false, every other case gives true.
        /// </summary>
        protected bool ShouldSubscriptionBeSuspended(Subscription subscription)
        {
            if (!IsSuspended)
            {
                return false;
            }
            return !subscription.IsDeclarationDataProviderSubscription || !IgnoreDeclarationDataProviderSuspension;
        }

        #endregion
    }
}
