/*
 * Keeps a broker node that watches the live collection of all core objects of one type, given by
 * the token's type id. Create builds the node, initializes its collection, then adds the first
 * subscription. After each add or remove, the node updates its type subscription. It initializes
 * the shared subscription while subscriptions remain and releases it once none do.
 */
using System;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    internal sealed class TypeCollectionSubscriptionNode : CollectionSubscriptionNode
    {
        private bool m_Disposed;
        private readonly TypeId m_TypeId;

        private TypeCollectionSubscriptionNode(CoreObjectNotificationBroker broker, TypeSubscriptionToken typeSubscriptionToken, INotificationService notificationService)
            : base(broker, typeSubscriptionToken, notificationService, false)
        {
            m_TypeId = (TypeId)typeSubscriptionToken.Type.Id;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // A repeated Dispose call returns here, but the finally block still runs
                // base.Dispose on each call.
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

        internal static TypeCollectionSubscriptionNode Create(CoreObjectNotificationBroker broker, TypeSubscriptionToken typeSubscriptionToken, INotificationService notificationService, Subscription subscription)
        {
            var node = new TypeCollectionSubscriptionNode(broker, typeSubscriptionToken, notificationService);
            // The collection is initialized before the first subscription is added, so the
            // post-add hooks run after collection setup.
            node.InitializeCollection();
            node.AddSubscription(subscription);
            return node;
        }

        protected override void PreAddSubscription(Subscription subscription)
        {
        }

        protected override void PostAddSubscription(Subscription subscription)
        {
            TryAddTypeSubscription(subscription);
            // Runs on every add that leaves the node non-empty, not only on the first.
            if (!IsEmpty())
            {
                InitializeSubscription();
            }
        }

        protected override void PreRemoveSubscription(Subscription subscription)
        {
        }

        protected override void PostRemoveSubscription(Subscription subscription)
        {
            TryRemoveTypeSubscription(subscription);
            // Release happens only after the last subscription is removed.
            if (IsEmpty())
            {
                ReleaseSubscription();
            }
        }

        public override string ToString()
        {
            var s = new StringBuilder(base.ToString());
            s.Append(" Disposed: " + m_Disposed);
            return s.ToString();
        }

        protected override ICoreObjectCollection CreateObservedCollection()
        {
            var coreContext = Broker.CoreContext;
            var typeIterator = new TypeIterator(coreContext.Meta.GetObjectType(m_TypeId), false, false);
            var currentObjects = new ObjectReferenceExpression(typeIterator);
            // Queries objects of the stored type with an empty sort; EnableNotification lets the
            // resulting collection report changes.
            var iqe = coreContext.CreateObjectQuery(currentObjects, typeIterator, null, SortCondition.Empty);
            return coreContext.GetCoreObjectCollection(iqe, CollectionFlag.EnableNotification);
        }
    }
}
