/*
 * Subscribes to the changes of one hardware object at a notification service and passes each
 * reported object to a handler, wrapped in the hardware configuration's change types. The
 * constructor subscribes at once and keeps the returned id. OnModelChanged uses that id to ask
 * which objects changed, resolves each one to a core object and calls the handler once for every
 * object that has changes. Unsubscribe ends the subscription and marks the id invalid. The nested
 * classes copy attribute names and link data into the interfaces the handler reads.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>
    /// A subscription to the changes of one hardware object at the notification service of its context: each
    /// change of the object reaches the handler as the object's changes, until the subscription ends.
    /// </summary>
    internal sealed class HwcnNotification : IHwcnNotification
    {
        private readonly INotificationService m_Service;
        private readonly ICoreObject m_HardwareObject;
        private readonly HwcnNotificationHandler m_Handler;
        private NotificationId m_Id;

        internal HwcnNotification(INotificationService service, NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObject hardwareObject, HwcnNotificationHandler handler)
        {
            m_Service = service;
            m_HardwareObject = hardwareObject;
            m_Handler = handler;
            // The returned id is needed twice: Unsubscribe uses it to end the subscription, and
            // OnModelChanged uses it to ask which objects this subscription saw change.
            m_Id = service.SubscribeNotification(notificationType, changesOfInterest, hardwareObject, OnModelChanged);
        }

        public void Unsubscribe()
        {
            // Setting the id to InvalidId after unsubscribing makes a second call do nothing,
            // instead of unsubscribing again with an old id.
            if (m_Id != NotificationId.InvalidId)
            {
                m_Service.UnsubscribeNotification(m_Id);
                m_Id = NotificationId.InvalidId;
            }
        }

        private void OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // The ids are copied to a list first, so the loop runs over a fixed set while the
            // handler runs.
            foreach (ObjectId id in modelChanges.GetChangedObjects(m_Id).ToList())
            {
                IObjectChanges changes = modelChanges.GetObjectChanges(id);
                // An id that has no object changes is skipped, so the handler never receives an
                // empty change.
                if (changes != null)
                {
                    // The subscribed object is passed on as it is; any other id is looked up in
                    // its context, and the lookup yields null when the object has no context.
                    ICoreObject changed = id.Equals(m_HardwareObject.Id) ? m_HardwareObject : m_HardwareObject.Context?.LookupInstance(id);
                    m_Handler(notificationType, new ObjectChangesHwcn(changed, changes));
                }
            }
        }

        /// <summary>The changes of one object as the hardware configuration hands them on.</summary>
        private sealed class ObjectChangesHwcn : IObjectChangesHwcn
        {
            private readonly ICoreObject m_CoreObject;
            private readonly IObjectChanges m_Changes;

            internal ObjectChangesHwcn(ICoreObject coreObject, IObjectChanges changes)
            {
                m_CoreObject = coreObject;
                m_Changes = changes;
            }

            public bool IsAttributesChanged => m_Changes.IsAttributesChanged;

            public bool IsLinkChanged => m_Changes.IsLinksChanged;

            public ICoreObject GetCoreObject() => m_CoreObject;

            public IEnumerable<IAttributeChangeHwcn> GetChangedAttributes()
            {
                // ToList builds the wrappers immediately, so the caller gets a list it can
                // enumerate more than once.
                return m_Changes.GetChangedAttributes().Select(c => (IAttributeChangeHwcn)new AttributeChangeHwcn(c.AttributeName)).ToList();
            }

            public IEnumerable<ILinkChangeHwcn> GetChangedLinks()
            {
                return m_Changes.GetChangedLinks().Select(c => (ILinkChangeHwcn)new LinkChangeHwcn(c.Relation, c.LinkDestination, c.IsAdded, c.IsRemoved)).ToList();
            }
        }

        private sealed class AttributeChangeHwcn : IAttributeChangeHwcn
        {
            internal AttributeChangeHwcn(string attributeName)
            {
                AttributeName = attributeName;
            }

            public string AttributeName { get; }
        }

        private sealed class LinkChangeHwcn : ILinkChangeHwcn
        {
            internal LinkChangeHwcn(IRelationInfo relation, ICoreObject linkDestination, bool isAdded, bool isRemoved)
            {
                Relation = relation;
                CoreLinkDestination = linkDestination;
                IsAdded = isAdded;
                IsRemoved = isRemoved;
            }

            public IRelationInfo Relation { get; }

            public ICoreObject CoreLinkDestination { get; }

            public bool IsAdded { get; }

            public bool IsRemoved { get; }
        }
    }
}
