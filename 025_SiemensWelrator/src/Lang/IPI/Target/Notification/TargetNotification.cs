using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.BL;
using System;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// Notification for Target Object changes.
    /// </summary>
    internal class TargetNotification : IMetaNotification
    {
        /// <summary>
        /// Access to Target Bl Objects.
        /// </summary>
        private readonly ITargetBlFactory m_TargetBlFactory;

        /// <summary>
        /// Store TargetChanges.
        /// </summary>
        private readonly TargetObjectChanges m_ObjectChanges;

        /// <summary>
        /// Converter for ACPL Meta objects.
        /// </summary>
        private readonly TargetNotificationConverter m_NotificationConverter;

        /// <summary>
        /// Target to be called for notifications to.
        /// </summary>
        private readonly ITargetNotificationCallbackTarget m_CallbackTarget;

        /// <summary>
        /// Constructor for TargetNotification.
        /// </summary>
        /// <param name="targetBlFactory">Access to Target Bl Objects.</param>
        /// <param name="notificationType">Notification Type of this Object.</param>
        /// <param name="notificationConverter">Converter for ACPL Meta objects.</param>
        /// <param name="callbackTarget">Target to be called for notifications.</param>
        public TargetNotification(ITargetBlFactory targetBlFactory, NotificationType notificationType, TargetNotificationConverter notificationConverter, ITargetNotificationCallbackTarget callbackTarget)
        {
            m_TargetBlFactory = targetBlFactory;
            NotificationType = notificationType;
            // Changes are collected per notification and handed to the callback in one batch when
            // Notify runs.
            m_ObjectChanges = new TargetObjectChanges(notificationType);
            m_NotificationConverter = notificationConverter;
            m_CallbackTarget = callbackTarget;
        }

        #region Properties

        /// <summary>
        /// Notification Type of this notification.
        /// </summary>
        public NotificationType NotificationType { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Add a created Object.
        /// </summary>
        /// <param name="createdObject">Id of the created Object.</param>
        public void AddCreation(ObjectId createdObject)
        {
            //Find the Iec Object.
            IIpiTargetInstanceProxy ipiTargetInstance = m_TargetBlFactory.GetTargetInstanceProxy(createdObject);

            //Check whether a Iec Object exist.
            if (ipiTargetInstance == null)
            {
                // Created objects that are not target instances are ignored.
                return;
            }

            //Add the new TargetChanges to the object changes.
            m_ObjectChanges.AddTargetCreated(ipiTargetInstance);
        }

        /// <summary>
        /// Add a deleted Object.
        /// </summary>
        /// <param name="deletedObject">Id of deleted Object.</param>
        public void AddDeletion(ObjectId deletedObject)
        {
            //Find the Iec Object.
            IIpiTargetInstanceProxy ipiTargetInstanceProxy = m_TargetBlFactory.GetTargetInstanceProxy(deletedObject);

            //Check whether a Iec Object exist.
            if (ipiTargetInstanceProxy == null)
            {
                return;
            }

            //Add the new TargetChanges to the object changes.
            m_ObjectChanges.AddTargetDeleted(ipiTargetInstanceProxy);
        }

        /// <summary>
        /// Add a Attribute change.
        /// </summary>
        /// <param name="changedObject">Id of changed Object.</param>
        /// <param name="attributeChange">Attribute change.</param>
        public void AddAttributeChange(ObjectId changedObject, IAttributeChange attributeChange)
        {
            //Find the Iec corresponding Attribute.
            IpiTargetAttributes targetAttribute = m_NotificationConverter.ToIecplObjectAttribute(attributeChange);

            //Check if the Attribute exists for the Iec Object.
            if (targetAttribute == IpiTargetAttributes.None)
            {
                return;
            }

            //Find the Iec Object.
            IIpiTargetInstanceProxy ipiTargetInstanceProxy = m_TargetBlFactory.GetTargetInstanceProxy(changedObject);

            //Add the new TargetChanges to the object changes.
            m_ObjectChanges.AddAttributeChange(ipiTargetInstanceProxy, targetAttribute);
        }

        /// <summary>
        /// Add a Link change.
        /// </summary>
        /// <param name="objectId">Id of changed Object.</param>
        /// <param name="linkChange">Link change.</param>
        public void AddLinkChange(ObjectId objectId, ILinkChange linkChange)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Add a CoreText change.
        /// </summary>
        /// <param name="notificationObjectId">Id of the object to be notified for.</param>
        /// <param name="coreTextBackwardRelationId">The relation id of the backward link.</param>
        public void AddCoreTextChange(ObjectId notificationObjectId, RelationId coreTextBackwardRelationId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Invoke the notification.
        /// </summary>
        public void Notify()
        {
            //For each callback notify.
            m_CallbackTarget.Callback?.Invoke(m_ObjectChanges);
        }

        #endregion
    }
}
