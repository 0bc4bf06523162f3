/*
 * Routes meta subscriptions to shared notification nodes kept in a dictionary keyed by descriptor,
 * a notification type plus a set of type ids. Subscribe always attaches a subscription to the node
 * for its description's type and valid types. When the description has categorised core text back
 * relations, it also attaches it to the node for that notification type and the CoreText type
 * alone, creating nodes on demand. Unsubscribe recomputes the same keys, detaches the
 * subscription, and drops nodes left empty. Dispose clears every node.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl
{
    internal class MetaNotificationBroker : IMetaNotificationBroker, IDisposable
    {
        internal MetaNotificationBroker(ICoreObjectLookup lookup, INotificationService notificationService)
        {
            // Lookup is checked before the notification service, so when both are null the
            // exception names lookup.
            if (lookup == null)
                throw new ArgumentNullException(nameof(lookup));
            m_NotificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            m_CoreObjectLookup = lookup;
            m_NotificationNodes = new Dictionary<NotificationDescriptor, INotificationNode>();
        }

        public void Dispose()
        {
            foreach (var notificationNode in m_NotificationNodes.Values)
                notificationNode.Clear();

            m_NotificationNodes.Clear();
        }

        public IMetaSubscription Subscribe(IMetaDescription metaDescription)
        {
            // Each call creates a new subscription, so the same description subscribed twice
            // yields two independent subscriptions.
            var metaSubscription = new MetaSubscription(metaDescription);

            foreach (var notificationNode in GetNotificationNodes(metaSubscription))
                notificationNode.AddSubscription(metaSubscription);

            return metaSubscription;
        }

        public void Unsubscribe(IMetaSubscription metaSubscription)
        {
            // The keys are rebuilt from the subscription's description, so removal finds the nodes
            // only while the description's notification type and valid types still equal those
            // seen at Subscribe.
            var notificationNodes = TryGetNotificationNodes(metaSubscription);

            // The core text node is looked up even for descriptions without back relations; a node
            // that does not hold the subscription ignores the removal.
            foreach (var notificationNode in notificationNodes)
                notificationNode.RemoveSubscription(metaSubscription);
            
            RemoveEmptyNodes(notificationNodes);
        }

        /// <summary>
        /// Each access returns a new NullMetaBroker.
        /// </summary>
        public static IMetaNotificationBroker NullBroker => new NullMetaBroker();

        public ISuspendedNotification SuspendWriteNotificationWorkaround(IEnumerable<TypeId> typeIds)
        {
            // Descriptor equality compares type sets, so the order and repetition of typeIds do
            // not affect which node is found.
            NotificationDescriptor notificationDescriptor =
                NotificationDescriptor.Create(NotificationType.Writes, typeIds);
            if (m_NotificationNodes.TryGetValue(notificationDescriptor, out INotificationNode notificationNode))
                return new Private.SuspendedNotification(notificationNode);

            // With no matching node, the returned object suspends nothing.
            return Private.SuspendedNotification.Default;
        }

        /// <summary>
        /// The type node always comes first; the core text node is added only when the description
        /// has back relations.
        /// </summary>
        private IEnumerable<INotificationNode> GetNotificationNodes(IMetaSubscription metaSubscription)
        {
            var notificationNodes = new List<INotificationNode>();

            INotificationNode typeNotificationNode = GetTypeNotificationNode(metaSubscription);
            notificationNodes.Add(typeNotificationNode);

            if (!metaSubscription.Description.CategorisedCoreTextBackRelations.IsNullOrEmpty())
            {
                INotificationNode coreTextNotificationNode = GetCoreTextNotificationNode(metaSubscription);
                notificationNodes.Add(coreTextNotificationNode);
            }

            return notificationNodes;
        }

        private IList<INotificationNode> TryGetNotificationNodes(IMetaSubscription metaSubscription)
        {
            var notificationNodes = new List<INotificationNode>();

            if (TryGetNotificationNode(metaSubscription, out INotificationNode typeNotificationNode))
                notificationNodes.Add(typeNotificationNode);

            if (TryGetCoreTextNotificationNode(metaSubscription, out INotificationNode coreTextNotificationNode))
                notificationNodes.Add(coreTextNotificationNode);

            return notificationNodes;
        }

        private void RemoveEmptyNodes(IEnumerable<INotificationNode> nodes)
        {
            foreach(var node in nodes)
                if (node.IsEmpty)
                    m_NotificationNodes.Remove(node.Descriptor);
        }

        private INotificationNode GetTypeNotificationNode(IMetaSubscription metaSubscription)
        {
            if (TryGetNotificationNode(metaSubscription, out INotificationNode notificationNode))
                return notificationNode;

            // ToDescriptor copies ValidTypes into a new set, so the stored key does not follow
            // later changes to the description's collection.
            var notificationDescriptor = NotificationDescriptor.ToDescriptor(metaSubscription.Description);
            var newNode = new TypeNotificationNode(m_CoreObjectLookup, m_NotificationService, notificationDescriptor);
            m_NotificationNodes.Add(notificationDescriptor, newNode);
            return newNode;
        }

        private bool TryGetNotificationNode(IMetaSubscription metaSubscription, out INotificationNode notificationNode)
        {
            var notificationDescriptor = NotificationDescriptor.ToDescriptor(metaSubscription.Description);
            // The lookup depends on NotificationDescriptor's Equals and GetHashCode, which compare
            // by notification type and set contents.
            if (m_NotificationNodes.ContainsKey(notificationDescriptor))
            {
                notificationNode = m_NotificationNodes[notificationDescriptor];
                return true;
            }

            notificationNode = null;
            return false;
        }

        private INotificationNode GetCoreTextNotificationNode(IMetaSubscription metaSubscription)
        {
            if (TryGetCoreTextNotificationNode(metaSubscription, out INotificationNode notificationNode))
                return notificationNode;

            // This key must equal the Descriptor that CoreTextNotificationNode builds from the
            // same notification type, or RemoveEmptyNodes would miss it.
            var notificationType = metaSubscription.Description.TypeOfNotification;
            var notificationDescriptor =
                NotificationDescriptor.Create(notificationType, new List<TypeId>() {CoreText.TypeId});
            var newNode = new CoreTextNotificationNode(m_CoreObjectLookup, m_NotificationService, notificationType);
            m_NotificationNodes.Add(notificationDescriptor, newNode);
            return newNode;
        }

        private bool TryGetCoreTextNotificationNode(IMetaSubscription metaSubscription,
            out INotificationNode notificationNode)
        {
            var notificationDescriptor = NotificationDescriptor.Create(
                metaSubscription.Description.TypeOfNotification,
                new List<TypeId>() {CoreText.TypeId});

            if (m_NotificationNodes.ContainsKey(notificationDescriptor))
            {
                notificationNode = m_NotificationNodes[notificationDescriptor];
                return true;
            }

            notificationNode = null;
            return false;
        }

        private readonly INotificationService m_NotificationService;
        private readonly ICoreObjectLookup m_CoreObjectLookup;
        private readonly IDictionary<NotificationDescriptor, INotificationNode> m_NotificationNodes;
    }
}
