/*
 * Gathers the raw object-frame change events of one notification pass and hands them to one
 * subscriber as IIECPLObject changes. Each Add method resolves the incoming ObjectId through the
 * IecplObjectNotificationConverter. It records the result in a private IecplObjectChanges built
 * for the same notification type. Attribute, link and core-text changes are first mapped to an
 * IecplObjectAttributes value, and any that map to None are dropped before an object lookup
 * happens. Notify is the final step and passes the collected changes to whatever callback the
 * target holds at that moment.
 */
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Notification
{
    internal class IecplObjectNotification : IMetaNotification
    {
        private readonly IecplObjectChanges m_ObjectChanges;
        private readonly IecplObjectNotificationConverter m_IecplObjectNotificationConverter;
        /// <summary>
        /// Read only in Notify, so the callback in effect at delivery time is used, not the one
        /// present at construction.
        /// </summary>
        private readonly IIecplObjectNotificationCallbackTarget m_CallbackTarget;

        public IecplObjectNotification(IecplObjectNotificationConverter iecplObjectNotificationConverter, NotificationType notificationType, IIecplObjectNotificationCallbackTarget callbackTarget)
        {
            m_IecplObjectNotificationConverter = iecplObjectNotificationConverter;
            NotificationType = notificationType;
            m_ObjectChanges = new IecplObjectChanges(notificationType);
            m_CallbackTarget = callbackTarget;
        }

        public NotificationType NotificationType { get; }

        public void AddCreation(Automation.ObjectFrame.ObjectId createdObject)
        {
            var createdIecplObject = m_IecplObjectNotificationConverter.GetInstance(createdObject);
            m_ObjectChanges.AddIecplObjectCreated(createdIecplObject);
        }

        public void AddDeletion(Automation.ObjectFrame.ObjectId deletedObject)
        {
            var deletedIecplObject = m_IecplObjectNotificationConverter.GetInstance(deletedObject);
            m_ObjectChanges.AddIecplObjectDeleted(deletedIecplObject);
        }

        /// <summary>
        /// The mapping runs before GetInstance, so a change to an attribute without a mapping costs
        /// no object lookup.
        /// </summary>
        public void AddAttributeChange(ObjectId changedObject, IAttributeChange attributeChange)
        {
            var changedAttribute = m_IecplObjectNotificationConverter.ToIecplObjectAttribute(attributeChange);
            if (changedAttribute == IecplObjectAttributes.None)
            {
                return;
            }

            var changedIecplObject = m_IecplObjectNotificationConverter.GetInstance(changedObject);
            m_ObjectChanges.AddIecplObjectChanged(changedIecplObject, changedAttribute);
        }

        /// <summary>
        /// Only link changes that the converter maps get through, which means adding or removing
        /// the BlockComment relation. Any other link change is ignored.
        /// </summary>
        public void AddLinkChange(ObjectId changedObject, ILinkChange linkChange)
        {
            var changedAttribute = m_IecplObjectNotificationConverter.ToIecplObjectAttribute(linkChange);
            if (changedAttribute == IecplObjectAttributes.None)
            {
                return;
            }

            var changedIecplObject = m_IecplObjectNotificationConverter.GetInstance(changedObject);
            m_ObjectChanges.AddIecplObjectChanged(changedIecplObject, changedAttribute);
        }

        /// <summary>
        /// Example: a change that arrives with the BlockTitle2ParentBlock relation id is recorded
        /// as a Comment change of changedObject. Any other relation id is ignored.
        /// </summary>
        public void AddCoreTextChange(ObjectId changedObject, RelationId coreTextBackwardRelationId)
        {
            var changedAttribute = m_IecplObjectNotificationConverter.CoreTextBackwardRelationToIecplObjectAttribute(coreTextBackwardRelationId);
            if (changedAttribute == IecplObjectAttributes.None)
            {
                return;
            }

            var changedIecplObject = m_IecplObjectNotificationConverter.GetInstance(changedObject);
            m_ObjectChanges.AddIecplObjectChanged(changedIecplObject, changedAttribute);
        }

        /// <summary>
        /// Nothing is delivered when no change was recorded or when the target holds no callback,
        /// for instance after Unsubscribe cleared it.
        /// </summary>
        public void Notify()
        {
            if (m_ObjectChanges.IsEmpty)
            { return; }

            m_CallbackTarget.Callback?.Invoke(m_ObjectChanges);
        }
    }
}
