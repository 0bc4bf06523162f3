/*
 * Collects creation, deletion, attribute and link changes for one subscriber and delivers them in
 * a single callback. Each Add method forwards one entry to a CoreObjectNotifications object. That
 * object is built lazily from the factory on first use, so Notify can skip the callback when
 * nothing was recorded.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification.MetaDescription;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    internal class CoreObjectMetaNotification : IMetaNotification
    {
        private readonly Action<ICoreObjectNotifications> m_Callback;

        private readonly Lazy<CoreObjectNotifications> m_Notifications;

        public CoreObjectMetaNotification(Func<CoreObjectNotifications> notificationsFactory, Action<ICoreObjectNotifications> callback)
        {
            this.m_Callback = callback;
            this.m_Notifications = new Lazy<CoreObjectNotifications>(notificationsFactory);
        }

        public NotificationType NotificationType
        {
            // Reading this property forces the notifications object to be built, so Notify will
            // afterwards invoke the callback even if no change was added.
            get { return m_Notifications.Value.NotificationType; }
        }

        public void AddCreation(ObjectId createdObject)
        {
            // Each entry carries empty attribute and link arrays. The two flags mark it as a
            // creation (true, false), or as a deletion (false, true) in AddDeletion.
            m_Notifications.Value.AddCoreObjectNotification(createdObject, true, false, new IAttributeNotification[0], new ILinkChange[0]);
        }

        public void AddDeletion(ObjectId deletedObject)
        {
            m_Notifications.Value.AddCoreObjectNotification(deletedObject, false, true, new IAttributeNotification[0], new ILinkChange[0]);
        }

        public void Notify()
        {
            if (m_Notifications.IsValueCreated)
                m_Callback(m_Notifications.Value);
        }

        public void AddAttributeChange(ObjectId objectId, IAttributeChange attributeChange)
        {
            var attributeNotification = AttributeNotification.Create(attributeChange);
            // Wraps the single change in a one-element array, with both lifetime flags false.
            m_Notifications.Value.AddCoreObjectNotification(objectId, false, false, new[]
            {
                attributeNotification
            }, new ILinkChange[0]);
        }

        public void AddLinkChange(ObjectId objectId, ILinkChange linkChange)
        {
            m_Notifications.Value.AddCoreObjectNotification(objectId, false, false, new IAttributeNotification[0], new[]
            {
                linkChange
            });
        }

        public void AddCoreTextChange(ObjectId notificationObjectId, RelationId coreTextBackwardRelationId)
        {
            throw new NotImplementedException();
        }
    }
}
