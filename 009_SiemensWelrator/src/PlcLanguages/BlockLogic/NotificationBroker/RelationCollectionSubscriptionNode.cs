/*
 * Subscription node for the objects linked to one parent through one relation id. Create builds
 * the node, loads the observed collection and only then adds the first subscription. The
 * collection is fetched from the parent, either unfiltered or narrowed to the type infos gathered
 * from the node's subscriptions. When adding or removing a subscription changes those type infos,
 * the node releases its subscription and collection and rebuilds the collection under the new
 * filter. It then re-initializes the subscription only if the node is not empty.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// Specialized CollectionSubscriptionNode for RelationCollections
    /// </summary>
    internal class RelationCollectionSubscriptionNode : CollectionSubscriptionNode
    {
        /// <summary>
        /// Guards only this class's one-time work; the finally below still calls base.Dispose on
        /// every call, including repeated ones.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Parent of the observed Collection
        /// </summary>
        private readonly ICoreObject m_Parent;
        /// <summary>
        /// RelationId of the observed Collection
        /// </summary>
        private readonly int m_RelationId;

        /// <summary>
        /// CTor
        /// </summary>
        protected RelationCollectionSubscriptionNode(CoreObjectNotificationBroker broker,
                                            ISubscriptionToken subscriptionToken,
                                            INotificationService notificationService, bool suspended,
                                            ICoreObject parent, int relationId) :
            base(broker, subscriptionToken, notificationService, suspended)
        {
            m_Parent = parent;
            // Kept as an int and cast to RelationId on each fetch in CreateObservedCollection.
            m_RelationId = relationId;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (m_Disposed)
                {
                    return;
                }
                m_Disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Factory method for creating RelationCollectionSubscriptionNodes
        /// </summary>
        internal static RelationCollectionSubscriptionNode Create(CoreObjectNotificationBroker broker,
                                                                  ISubscriptionToken subscriptionToken,
                                                                  INotificationService notificationService,
                                                                  bool suspended,
                                                                  ICoreObject parent, int relationId,
                                                                  Subscription subscription)
        {
            var result = new RelationCollectionSubscriptionNode(broker, subscriptionToken, notificationService, suspended,
                                                                parent, relationId);
            // The collection is initialized before the first subscription is added.
            result.InitializeCollection();
            result.AddSubscription(subscription);
            return result;
        }


        /// <summary>
        /// Creates a ICoreObjectCollection self containing all CoreObjects seen by this node,
        /// after adding any type information a new subscription contains
        /// </summary>
        /// <returns>the ICoreObjectCollection</returns>
        protected override ICoreObjectCollection CreateObservedCollection()
        {
            // With no type infos, all linked objects are returned and no IgnoreDeletedObjects flag
            // is passed; with type infos, only the type ids in TypeInfos.Keys are requested and
            // deleted objects are skipped.
            if (TypeInfos.Count == 0)
            {
                return m_Parent.GetLinkedObjects((RelationId) m_RelationId);
            }

            return m_Parent.GetLinkedObjects((RelationId)m_RelationId, TypeInfos.Keys.ToArray(), GetLinkedObjectsFlags.IgnoreDeletedObjects);
        }

        /// <summary>
        /// checks if the TypeInfo-Collection need be extended with a new subscription.
        /// </summary>
        /// <param name="subscription"></param>
        protected override void PreAddSubscription(Subscription subscription)
        {
            // AddTypeInfos may set TypeInfosChanged, which decides whether the collection must be
            // rebuilt for the new filter.
            AddTypeInfos(subscription);

            if (TypeInfosChanged)
            {
                // Subscription is released before the collection it was built on, then the
                // collection is reloaded through CreateObservedCollection with the current type
                // infos.
                ReleaseSubscription();
                ReleaseCollection();
                InitializeCollection();
                // Cleared after the rebuild so a later add or remove without type changes does not
                // rebuild again.
                TypeInfosChanged = false;
            }
        }

        protected override void PostAddSubscription(Subscription subscription)
        {
            TryAddTypeSubscription(subscription);
            // An empty node gets no subscription initialized; it is only set up once the
            // collection has content.
            if (!IsEmpty())
            {
                InitializeSubscription();
            }
        }
        protected override void PreRemoveSubscription(Subscription subscription)
        {
            // Type infos are removed before the subscription itself, so the rebuild in
            // PostRemoveSubscription already sees the reduced filter.
            RemoveTypeInfos(subscription);
        }

        protected override void PostRemoveSubscription(Subscription subscription)
        {
            TryRemoveTypeSubscription(subscription);
            // The flag may have been set by RemoveTypeInfos in PreRemoveSubscription or by
            // TryRemoveTypeSubscription just above; either way the collection is rebuilt under the
            // narrowed filter.
            if (TypeInfosChanged)
            {
                ReleaseSubscription();
                ReleaseCollection();
                InitializeCollection();
                TypeInfosChanged = false;
            }

            // Runs whether or not a rebuild happened, so a non-empty node re-initializes its
            // subscription after every removal.
            if (!IsEmpty())
            {
                InitializeSubscription();     
            }
        }
    }
}
