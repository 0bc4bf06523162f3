using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling.Services.NotificationBroker;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// An object notification broker empowers users to get notified about changes in objects according with their interest.
    /// A notification can also convey information specific to changes in associations. For instance the notification can be
    /// a notice about some relation deletion.
    /// The subscriber of this notifications is interest only on some instance changes (the same type of instances). Therefore this
    /// notifications are bounded first of all to a type that is conveyed in the subscribing process by the subscriber.
    /// For objects changes (of course also for associations) a filtering is done based on the object id, not on the object identifier (for objects)
    /// or on the role identifier (for associations).
    /// By objects is understood all objects except associations.
    /// </summary>
    internal class CoreObjectNotificationBroker
        : ICoreObjectNotificationBroker
    {
        private bool m_Disposed;
        private const string s_NotSetText = "<not_set>";
        private readonly INotificationService m_NotificationService;
        private readonly ICommonUIdProvider m_UidProvider;
        /// <summary>
        /// Keyed by subscription id. Every live subscription is here, whether its node is active or
        /// suspended. Unsubscribe ignores ids that are missing.
        /// </summary>
        private IDictionary<int, ISubscription> m_Subscriptions;
        /// <summary>
        /// Active nodes, one per token. Subscriptions with equal tokens share the same node.
        /// </summary>
        private IDictionary<ISubscriptionToken, SubscriptionNode> m_SubscriptionNodes;
        /// <summary>
        /// Nodes moved out of m_SubscriptionNodes by Suspend, until Resume moves them back.
        /// </summary>
        private IDictionary<ISubscriptionToken, CoreObjectSubscriptionNode> m_SuspendedNodes;
        /// <summary>
        /// One helper per object type. It exists only while it tracks at least one suspended object
        /// of that type.
        /// </summary>
        private IDictionary<TypeId, TypeSubscriptionHelper> m_TypesSubscriptions;
        private ISplTransactionManager m_SplTransactionManager;
        private string m_Originator = s_NotSetText;

        /// <summary>
        /// Stays null in a DummyBroker, which is built through the parameterless constructor.
        /// </summary>
        internal Automation.ObjectFrame.ICoreContext CoreContext { get; }

        protected ICommonUIdProvider UidProvider => m_UidProvider;
        
        public string Originator
        {
            get { return m_Originator; }

            // Null or empty maps back to "<not_set>", so Originator never returns null or an empty
            // string.
            set { m_Originator = string.IsNullOrEmpty(value) ? s_NotSetText : value; }
        }

        public ISplTransactionManager SplTransactionManager
        {
            get
            {
                // Loaded on first access and then cached. A null result is not cached and is
                // looked up again on the next access.
                if (m_SplTransactionManager == null)
                {
                    // Requires Persistence to implement IWorkingContextProvider; otherwise the
                    // cast throws InvalidCastException.
                    var workingContext = ((IWorkingContextProvider)CoreContext.Persistence).WorkingContext;
                    m_SplTransactionManager =
                        workingContext.DlcManager.LoadByDlcId<ISplTransactionManager>(DlcIds.Iecpl.SplTransactionManager);
                }

                return m_SplTransactionManager;
            }
        }

        /// <summary>
        /// Can't actually construct the CoreObjectNotificationBroker without a Core Object to bind to.
        /// </summary>
        /// <param name="coreContext">The notification service uses this to look objects up.</param>
        /// <param name="notificationService">This component notifies the broker about repetitive notifications.</param>
        private CoreObjectNotificationBroker(ICoreContext coreContext, INotificationService notificationService) : this()
        {
            CoreContext = coreContext;
            m_NotificationService = notificationService;
        }

        /// <summary>
        /// DummyBroker uses this constructor, which leaves CoreContext and m_NotificationService
        /// null. The dictionaries are still created, so Dispose and lookups work on empty
        /// collections.
        /// </summary>
        private CoreObjectNotificationBroker()
        {
            m_UidProvider = new CommonUIdProvider();
            m_Subscriptions = new Dictionary<int, ISubscription>();
            m_SubscriptionNodes = new Dictionary<ISubscriptionToken, SubscriptionNode>();
            m_SuspendedNodes = new Dictionary<ISubscriptionToken, CoreObjectSubscriptionNode>();
            m_TypesSubscriptions = new Dictionary<TypeId, TypeSubscriptionHelper>();
        }

        /// <summary>
        /// Creates a broker for the given core context.
        ///
        /// If there is no core context or no notification service available, a DummyBroker is created.
        /// </summary>
        /// <returns>Broker configured for the given core context.</returns>
        public static CoreObjectNotificationBroker Create(ICoreContext coreContext)
        {
            // No core context or no notification service yields a DummyBroker, so callers always
            // get a usable broker.
            if (coreContext == null)
            {
                return new DummyBroker();
            }

            var notificationService = coreContext.Persistence.GetService<INotificationService>();
            if (notificationService == null)
            {
                return new DummyBroker();
            }

            return new CoreObjectNotificationBroker(coreContext, notificationService);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }

            if (disposing)
            {
                // Enumerates a copy, so the loop does not break if a node changes the dictionary
                // while it is disposed. Nodes go first, then type helpers, then the subscriptions
                // themselves.
                foreach (var subscriptionNode in m_SubscriptionNodes.Values.ToList())
                {
                    subscriptionNode.Dispose();
                }
                m_SubscriptionNodes.Clear();

                foreach (var suspendedNode in m_SuspendedNodes.Values.ToList())
                {
                    suspendedNode.Dispose();
                }
                m_SuspendedNodes.Clear();

                foreach (var typesSubscription in m_TypesSubscriptions.Values.ToList())
                {
                    typesSubscription.Dispose();
                }
                m_TypesSubscriptions.Clear();

                foreach (var subscription in m_Subscriptions.Values.ToList())
                {
                    subscription.Dispose();
                }
                m_Subscriptions.Clear();
            }

            // The fields are nulled even when disposing is false. Methods that do not check
            // m_Disposed then hit null dictionaries.
            m_SubscriptionNodes = null;
            m_SuspendedNodes = null;
            m_TypesSubscriptions = null;
            m_Subscriptions = null;

            m_Disposed = true;
        }

        /// <summary>
        /// Subscribes to the broker to get notifications about one specified instance-object.
        /// </summary>
        /// <param name="notificationType">Type of notification (create, modify, delete).</param>
        /// <param name="coreObject">The instance for which notification is received.</param>
        /// <param name="notificationConverter">
        /// The callback that will be called when a notification of the specified type is received.
        /// </param>
        /// <param name="isDeclarationDataProviderSubscription">Marks the subscription as one of a declaration data provider.</param>
        /// <returns>The subscription.</returns>
        public ISubscription Subscribe(NotificationType notificationType, ICoreObject coreObject,
            NotificationConverter notificationConverter, bool isDeclarationDataProviderSubscription = false)
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            // The converter comes before the object here, which selects the virtual overload; a
            // DummyBroker overrides it. A new node never starts suspended from this path.
            return Subscribe(notificationType, notificationConverter, coreObject, false, isDeclarationDataProviderSubscription);
        }

        /// <summary>
        /// Subscribes to the broker to get notifications about instances that are in a relation starting
        /// from a specified parent.
        /// </summary>
        /// <param name="notificationType">Type of notification (create, modify, delete).</param>
        /// <param name="parent">
        /// The instance from which a relation origins for which the subscriber gets notifications when its target side changes.
        /// </param>
        /// <param name="relationId">Identifies the relation that is of interest.</param>
        /// <param name="notificationConverter">
        /// The callback that will be called when a notification of the specified type is received.
        /// </param>
        /// <param name="validTypes">The valid types of target side objects for the relation.</param>
        public ISubscription Subscribe(NotificationType notificationType, ICoreObject parent, int relationId, NotificationConverter notificationConverter, params IObjectTypeInfo[] validTypes)
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            return Subscribe(notificationType, notificationConverter, parent, relationId, validTypes, false);
        }

        /// <summary>
        /// Subscribes to the broker to get notifications about instances of a type.
        /// </summary>
        /// <param name="notificationType">Type of notification (create, modify, delete).</param>
        /// <param name="subscriptionToken">Identifies the type that is of interest.</param>
        /// <param name="notificationConverter">The callback that will be called when a notification of the specified type is received.</param>
        /// <param name="validTypes">The valid types of objects.</param>
        /// <returns>The subscription.</returns>
        public virtual ISubscription Subscribe(NotificationType notificationType, TypeSubscriptionToken subscriptionToken,
            NotificationConverter notificationConverter, params IObjectTypeInfo[] validTypes)
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            // Type subscriptions are never marked as declaration data provider subscriptions. Add
            // throws if the id is already in m_Subscriptions.
            var subscription = new Subscription(m_UidProvider.GetOneUId(out _), this, notificationType, subscriptionToken, notificationConverter, isDeclarationDataProviderSubscription: false, validTypes);
            m_Subscriptions.Add(subscription.Id, subscription);

            // A node that already exists keeps its current state and only gains the subscription.
            if (m_SubscriptionNodes.TryGetValue(subscriptionToken, out var node))
            {
                node.AddSubscription(subscription);
            }
            else
            {
                // The new node receives the subscription through its factory or constructor, so
                // there is no separate AddSubscription call here.
                if (subscriptionToken.IsCollection)
                {
                    node = TypeCollectionSubscriptionNode.Create(this, subscriptionToken, m_NotificationService, subscription);
                }
                else
                {
                    node = new TypeSubscriptionNode(this, subscriptionToken, m_NotificationService, subscription);
                }

                m_SubscriptionNodes.Add(subscriptionToken, node);
            }

            return subscription;
        }

        /// <summary>
        /// Creates a ISubscription with a subscription token with the type ObjectSubscriptionToken and adds it to the m_Subscriptions dictionary.
        /// If there is already a node created for the subscriptionToken with the CoreObjectSubscriptionNode type, the ISubscription is added to this node using the CoreObjectSubscriptionNode.AddSubscription method.
        /// If there is no node created, a CoreObjectSubscriptionNode instance is created and the ISubscription is added using the CoreObjectSubscriptionNode.AddSubscription method.
        /// The CoreObjectSubscriptionNode instance is added to m_SubscriptionNodes dictionary.
        /// </summary>
        /// <param name="notificationType">Type of notification (create, modify, delete).</param>
        /// <param name="coreObject">The instance for which notification is received.</param>
        /// <param name="notificationConverter">The callback that will be called when a notification of the specified type is received.</param>
        /// <param name="suspended">Whether a newly created node starts suspended.</param>
        /// <param name="isDeclarationDataProviderSubscription">Marks the subscription as one of a declaration data provider.</param>
        public virtual ISubscription Subscribe(NotificationType notificationType, NotificationConverter notificationConverter, ICoreObject coreObject,
            bool suspended, bool isDeclarationDataProviderSubscription = false)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Tokens compare by object id only, so every subscription to the same object shares
            // one node.
            var subscriptionToken = new ObjectSubscriptionToken(coreObject.Id);
            var subscription = new Subscription(m_UidProvider.GetOneUId(out _), this, notificationType, subscriptionToken, notificationConverter, isDeclarationDataProviderSubscription);
            m_Subscriptions.Add(subscription.Id, subscription);

            if (m_SubscriptionNodes.TryGetValue(subscriptionToken, out var node))
            {
                node.AddSubscription(subscription);
            }
            else
            {
                // The suspended flag only affects a newly created node. A node that already exists
                // keeps its state.
                node = new CoreObjectSubscriptionNode(this, subscriptionToken, m_NotificationService, suspended, coreObject);
                m_SubscriptionNodes.Add(subscriptionToken, node);
                node.AddSubscription(subscription);
            }

            return subscription;
        }

        /// <summary>
        /// Creates a ISubscription with a subscription token with the type RelationSubscriptionToken and adds it to the m_Subscriptions dictionary.
        /// If there is already a node created for the subscriptionToken with the RelationCollectionSubscriptionNode type, the ISubscription is added to this node using the RelationCollectionSubscriptionNode.AddSubscription method.
        /// If there is no node created, a RelationCollectionSubscriptionNode instance is created and the ISubscription is not added here.
        /// The RelationCollectionSubscriptionNode instance is added to m_SubscriptionNodes dictionary.
        /// </summary>
        /// <param name="notificationType">Type of notification (create, modify, delete).</param>
        /// <param name="parent">The instance from which a relation origins for which the subscriber gets notifications when its target side changes.</param>
        /// <param name="relationId">Identifies the relation that is of interest.</param>
        /// <param name="notificationConverter">The callback that will be called when a notification of the specified type is received.</param>
        /// <param name="validTypes">The valid types of target side objects for the relation.</param>
        /// <param name="suspended">Whether a newly created node starts suspended.</param>
        /// <param name="isDeclarationDataProviderSubscription">Marks the subscription as one of a declaration data provider.</param>
        public virtual ISubscription Subscribe(NotificationType notificationType, NotificationConverter notificationConverter, ICoreObject parent, int relationId,
            IObjectTypeInfo[] validTypes, bool suspended, bool isDeclarationDataProviderSubscription = false)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // The token combines the parent id and the relation id. The same parent with a
            // different relation gets a separate node.
            var subscriptionToken = new RelationSubscriptionToken(parent.Id, relationId);
            var subscription = new Subscription(m_UidProvider.GetOneUId(out _), this, notificationType, subscriptionToken, notificationConverter, isDeclarationDataProviderSubscription, validTypes);
            m_Subscriptions.Add(subscription.Id, subscription);

            if (m_SubscriptionNodes.TryGetValue(subscriptionToken, out var node))
            {
                node.AddSubscription(subscription);
            }
            else
            {
                // The subscription is handed to Create, so it is not added again here.
                node = RelationCollectionSubscriptionNode.Create(this, subscriptionToken, m_NotificationService, suspended, parent, relationId, subscription);
                m_SubscriptionNodes.Add((subscriptionToken), node);
            }

            return subscription;
        }


        public virtual void Unsubscribe(ISubscription subscription)
        {
            // After Dispose, or for an unknown id, this does nothing and does not dispose the
            // subscription either.
            if (m_Disposed || !m_Subscriptions.ContainsKey(subscription.Id))
            {
                return;
            }

            // The subscription is removed from the collections before it is disposed. Its id goes
            // back to the provider during this step.
            RemoveSubscriptionFromCollections(subscription);

            subscription.Dispose();
        }

        public virtual void Unsubscribe(int subscriptionId)
        {
            if (m_Disposed || !m_Subscriptions.ContainsKey(subscriptionId))
            {
                return;
            }
            Unsubscribe(m_Subscriptions[subscriptionId]);
        }

        /// <summary>
        /// Suspends up to three active nodes: the object node, its relation node, and the exact
        /// S7ControllerTargetData type node. Missing nodes are skipped. A null coreObject throws
        /// NullReferenceException.
        /// </summary>
        public void SuspendForCreation(ICoreObject coreObject, int targetToBlockRelationId, bool excludeDeclarationDataProvider)
        {
            var objectSubscriptionToken = new ObjectSubscriptionToken(coreObject.Id);
            var relationSubscriptionToken = new RelationSubscriptionToken(coreObject.Id, targetToBlockRelationId);
            var typeTarget = new TypeSubscriptionToken(S7ControllerTargetData.TypeId, isCollection: true);
            if (m_SubscriptionNodes.TryGetValue(objectSubscriptionToken, out var objectNode))
            {
                objectNode.Suspend(excludeDeclarationDataProvider);
            }

            if (m_SubscriptionNodes.TryGetValue(relationSubscriptionToken, out var relationNode))
            {
                relationNode.Suspend(excludeDeclarationDataProvider);
            }

            if (m_SubscriptionNodes.TryGetValue(typeTarget, out var typeTargetNode))
            {
                typeTargetNode.Suspend(excludeDeclarationDataProvider);
            }
        }

        /// <summary>
        /// Only nodes still in m_SubscriptionNodes are found here. The relation node is resumed
        /// before the object node, which is the reverse of the suspend order.
        /// </summary>
        public void ResumeFromCreation(ICoreObject coreObject, int relationIdOfTheCreatedObjects, bool sendNotifications)
        {
            var objectSubscriptionToken = new ObjectSubscriptionToken(coreObject.Id);
            var relationSubscriptionToken = new RelationSubscriptionToken(coreObject.Id, relationIdOfTheCreatedObjects);
            var typeTarget = new TypeSubscriptionToken(S7ControllerTargetData.TypeId, isCollection: true);

            if (m_SubscriptionNodes.TryGetValue(relationSubscriptionToken, out var relationNode))
            {
                relationNode.Resume(sendNotifications);
            }

            if (m_SubscriptionNodes.TryGetValue(objectSubscriptionToken, out var objectNode))
            {
                objectNode.Resume(sendNotifications);
            }

            if (m_SubscriptionNodes.TryGetValue(typeTarget, out var typeTargetNode))
            {
                typeTargetNode.Resume(sendNotifications);
            }
        }

        /// <summary>
        /// Changes the node for one given subscription from SubscriptionNodes collection to SuspendedNodes.
        /// </summary>
        /// <param name="subscriptionNode">The node to suspend.</param>
        /// <param name="coreObject">The object the node is bound to.</param>
        internal void Suspend(CoreObjectSubscriptionNode subscriptionNode, ICoreObject coreObject)
        {
            // Only active nodes are moved. A null coreObject leaves the node active.
            var subscriptionToken = subscriptionNode.SubscriptionToken;
            if (!m_SubscriptionNodes.ContainsKey(subscriptionToken))
            {
                return;
            }

            if (coreObject == null)
            {
                return;
            }

            // Keyed by the object's type, so one helper serves all suspended objects of that type.
            var typeId = coreObject.GetObjectType().Id;
            TypeSubscriptionHelper typeSubscriptionHelper;
            if (!m_TypesSubscriptions.TryGetValue(typeId, out typeSubscriptionHelper))
            {
                typeSubscriptionHelper = new TypeSubscriptionHelper(m_NotificationService, typeId, this);
                m_TypesSubscriptions.Add(typeId, typeSubscriptionHelper);
            }

            // If an object id is already registered, the first node stays registered and this node
            // is not added to the helper.
            if (!typeSubscriptionHelper.Contains(coreObject.Id))
            {
                typeSubscriptionHelper.AddSubscriptionNodeForObjectId(coreObject.Id, subscriptionNode);
            }

            m_SubscriptionNodes.Remove(subscriptionToken);
            // Add throws if a node with an equal token is already suspended.
            m_SuspendedNodes.Add(subscriptionToken, subscriptionNode);
        }

        /// <summary>
        /// Refreshes the subscription node of a subscription that can be refreshed.
        /// </summary>
        /// <param name="subscription">The subscription whose node is refreshed.</param>
        internal void RefreshSubscriptionNode(ISubscription subscription)
        {
            // Only active nodes are refreshed. A suspended node is not found and is skipped.
            if (!subscription.CanRefresh)
            {
                return;
            }

            var subscriptionToken = subscription.SubscriptionTokenValue;
            if (m_SubscriptionNodes.TryGetValue(subscriptionToken, out var node))
            {
                node.RefreshSubscriptions();
            }
        }

        /// <summary>
        /// Changes the node for one given subscription from SuspendedNodes to SubscriptionNodes collection.
        /// </summary>
        /// <param name="invalidationHandle">The invalidation handle passed to the node.</param>
        /// <param name="subscriptionNode">The suspended node.</param>
        /// <param name="notificationType">Type of the notification that resumes the node.</param>
        /// <param name="modelChanges">The model changes passed to the node.</param>
        internal void Resume(InvalidationHandle invalidationHandle, CoreObjectSubscriptionNode subscriptionNode, NotificationType notificationType, IModelChanges modelChanges)
        {
            var subscriptionToken = subscriptionNode.SubscriptionToken;
            // A node that is not suspended is ignored.
            if (!m_SuspendedNodes.ContainsKey(subscriptionToken))
            {
                return;
            }

            // The node leaves m_SuspendedNodes whatever notification resumes it.
            m_SuspendedNodes.Remove(subscriptionToken);

            // If a new active node was registered for the same token meanwhile, the suspended node
            // passes false to ObjectCreated and is merged into it. Otherwise it passes true and
            // becomes the active node itself.
            if (m_SubscriptionNodes.TryGetValue(subscriptionToken, out var node))
            {
                subscriptionNode.ObjectCreated(invalidationHandle, notificationType, modelChanges, false);
                node.Merge(subscriptionNode);
            }
            else
            {
                subscriptionNode.ObjectCreated(invalidationHandle, notificationType, modelChanges, true);
                m_SubscriptionNodes.Add(subscriptionToken, subscriptionNode);
            }
        }

        /// <summary>
        /// Removes the node from m_TypesSubscriptions dictionary.
        /// </summary>
        /// <param name="subscriptionNode">The node to remove.</param>
        internal void RemoveFromTypeSubscriptions(CoreObjectSubscriptionNode subscriptionNode)
        {
            if (subscriptionNode == null)
            {
                throw new ArgumentNullException(nameof(subscriptionNode));
            }
            var objectId = subscriptionNode.CoreObjectId;
            // ReturnDeletedObjects lets the type still be resolved after the object was deleted. A
            // null lookup result throws NullReferenceException.
            var typeId = CoreContext.LookupInstance(objectId, new LoadParams() { ReturnDeletedObjects = true }).GetObjectType().Id;
            if (m_TypesSubscriptions.TryGetValue(typeId, out var typeHelper))
            {
                typeHelper.Remove(objectId);

                // An empty helper is disposed and dropped, so a later Suspend of this type creates
                // a fresh one.
                if (typeHelper.IsEmpty)
                {
                    typeHelper.Dispose();
                    m_TypesSubscriptions.Remove(typeId);
                }
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("Originator:{0} Nodes.Count:{1} SuspendedNodes:{2}", m_Originator, m_SubscriptionNodes.Count, m_SuspendedNodes.Count);
            return sb.ToString();
        }

        private void RemoveSubscriptionFromCollections(ISubscription subscription)
        {
            // The node may sit in either dictionary, so both are checked.
            var subscriptionToken = subscription.SubscriptionTokenValue;
            var subscriptionId = subscription.Id;
            if (m_SubscriptionNodes.TryGetValue(subscriptionToken, out var node))
            {
                node.RemoveSubscription(subscriptionId);
                if (node.IsEmpty())
                {
                    m_SubscriptionNodes.Remove(node.SubscriptionToken);

                    node.Dispose();
                }
            }

            // An emptied suspended node also leaves its type helper, which may dispose that
            // helper.
            if (m_SuspendedNodes.TryGetValue(subscriptionToken, out var suspenededNode))
            {
                suspenededNode.RemoveSubscription(subscriptionId);
                if (suspenededNode.IsEmpty())
                {
                    m_SuspendedNodes.Remove(suspenededNode.SubscriptionToken);
                    RemoveFromTypeSubscriptions(suspenededNode);
                    suspenededNode.Dispose();
                }
            }
            m_Subscriptions.Remove(subscription.Id);
            // The id is released last. After this the provider may hand the same id to a new
            // subscription.
            m_UidProvider.ReleaseOneUId(subscriptionId);
        }

        #region internal classes
        /// <summary>
        /// Holds only id, type and token. Dispose does nothing, and CanRefresh is always false, so
        /// it is never refreshed.
        /// </summary>
        internal class DummySubscription : ISubscription
        {
            public void Dispose()
            {
            }

            public int Id { get; }

            public NotificationType Notification { get; }

            /// <inheritdoc />
            public ISubscriptionToken SubscriptionTokenValue { get; }

            /// <inheritdoc />
            public bool CanRefresh => false;

            public DummySubscription(int id, NotificationType notification, ISubscriptionToken token)
            {
                Id = id;
                Notification = notification;
                SubscriptionTokenValue = token;
            }
        }

        /// <summary>
        /// A <see cref="CoreObjectNotificationBroker"/> which is used when there is not ObjectFrame available (e.g. mock tests).
        /// Always returns a <see cref="DummySubscription"/>.
        /// </summary>
        /// <inheritdoc cref="CoreObjectNotificationBroker"/>
        internal sealed class DummyBroker : CoreObjectNotificationBroker
        {
            /// <inheritdoc />
            public override ISubscription Subscribe(NotificationType notificationType, NotificationConverter notificationConverter,
                ICoreObject coreObject, bool suspended, bool isDeclarationDataProviderSubscription = false)
            {
                // A null coreObject throws NullReferenceException here instead of
                // ArgumentNullException.
                var id = UidProvider.GetOneUId(out _);
                var subscriptionToken = new ObjectSubscriptionToken(coreObject.Id);
                return new DummySubscription(id, notificationType, subscriptionToken);
            }

            /// <inheritdoc />
            public override ISubscription Subscribe(NotificationType notificationType, NotificationConverter notificationConverter,
                ICoreObject parent, int relationId, IObjectTypeInfo[] validTypes, bool suspended, bool isDeclarationDataProviderSubscription = false)
            {
                var id = UidProvider.GetOneUId(out _);
                var subscriptionToken = new RelationSubscriptionToken(parent.Id, relationId);
                return new DummySubscription(id, notificationType, subscriptionToken);
            }

            /// <inheritdoc />
            public override ISubscription Subscribe(NotificationType notificationType, TypeSubscriptionToken subscriptionToken,
                NotificationConverter notificationConverter, params IObjectTypeInfo[] validTypes)
            {
                // The id is taken from the provider and is released only through
                // Unsubscribe(ISubscription).
                return new DummySubscription(UidProvider.GetOneUId(out _), notificationType, subscriptionToken);
            }

            /// <inheritdoc />
            public override void Unsubscribe(ISubscription subscription)
            {
                // The Unsubscribe(int) overload is not overridden. It looks in m_Subscriptions,
                // which a DummyBroker never fills, so calling it does nothing and leaves the id
                // taken.
                UidProvider.ReleaseOneUId(subscription.Id);
            }
        }
        #endregion
    }
}
