using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.BL;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// Describes the Notification for ACPL elements.
    /// </summary>
    internal class TargetNotificationDescriptor : ITargetSubscription, ITargetNotificationSubscriber, ITargetNotificationCallbackTarget, ITargetNotificationDescription
    {
        /// <summary>
        /// The notification service.
        /// </summary>
        private readonly ITargetNotificationServiceInternal m_NotificationService;

        /// <summary>
        /// All IpiTargetAttribute to be notified for.
        /// </summary>
        private readonly IList<IpiTargetAttributes> m_NotifyAttributes;

        /// <summary>
        /// Create a TargetNotificationDescriptor for a specific NotificationType.
        /// </summary>
        /// <param name="notificationService">The notification service to subscribe with.</param>
        /// <param name="typeOfNotification">The NotificationType to be notified for.</param>
        public TargetNotificationDescriptor(ITargetNotificationServiceInternal notificationService, NotificationType typeOfNotification)
        {
            m_NotificationService = notificationService;
            TypeOfNotification = typeOfNotification;
            m_NotifyAttributes = new List<IpiTargetAttributes>();
        }

        #region Properties

        /// <summary>
        /// The NotificationType to be notified for.
        /// </summary>
        public NotificationType TypeOfNotification { get; private set; }

        /// <summary>
        /// Notify for creation. 
        /// Set to true when NotificationType == NotificationType.Global
        /// and Instance shall be created.
        /// </summary>
        public bool NotifyCreated { get; private set; }

        /// <summary>
        /// Notify for deletion. 
        /// Set to true when NotificationType == NotificationType.Global
        /// and Instance shall be deleted.
        /// </summary>
        public bool NotifyDeleted { get; private set; }

        /// <summary>
        /// Notify for creation. 
        /// Set to true when NotificationType == NotificationType.Global
        /// and Tref shall be created.
        /// </summary>
        public bool NotifyTrefCreated { get; private set; }

        /// <summary>
        /// Notify for deletion. 
        /// Set to true when NotificationType == NotificationType.Global
        /// und Tref shall be deleted
        /// </summary>
        public bool NotifyTrefDeleted { get; private set; }

        /// <summary>
        /// Attributes to be notified for.
        /// </summary>
        public IEnumerable<IpiTargetAttributes> NotifyAttributes { get { return m_NotifyAttributes; } }

        /// <summary>
        /// Callback to be notified.
        /// </summary>
        public Action<ITargetChanges> Callback { get; private set; }

        /// <summary>
        /// MetaNotification.
        /// </summary>
        public IMetaSubscription MetaSubscription { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Set NotifyCreated = true.
        /// </summary>
        public ITargetSubscription AddInstanceCreation()
        {
            NotifyCreated = true;
            return this;
        }

        /// <summary>
        /// Set NotifyDeleted = true.
        /// </summary>
        public ITargetSubscription AddInstanceDeletion()
        {
            NotifyDeleted = true;
            return this;
        }

        /// <summary>
        /// Set NotifyTrefCreated = true.
        /// </summary>
        public ITargetSubscription AddTrefCreation()
        {
            NotifyTrefCreated = true;
            return this;
        }

        /// <summary>
        /// Set NotifyTrefDeleted = true;
        /// </summary>
        public ITargetSubscription AddTrefDeletion()
        {
            NotifyTrefDeleted = true;
            return this;
        }

        /// <summary>
        /// Add a IpiTargetAttribute to be notified for.
        /// </summary>
        /// <param name="attribute">IpiTargetAttribute to be notified for.</param>
        public ITargetSubscription AddNotifyAttribute(IpiTargetAttributes attribute)
        {
            // Duplicates are ignored, so repeated calls are harmless.
            if (!m_NotifyAttributes.Contains(attribute))
            {
                m_NotifyAttributes.Add(attribute);
            }

            return this;
        }

        /// <summary>
        /// Subscribe to notifications.
        /// </summary>
        /// <param name="callback">Callback to be notified.</param>
        public void Subscribe(Action<ITargetChanges> callback)
        {
            // The callback is set before registering so a notification sent during Subscribe finds
            // it. Subscribing again replaces the callback.
            Callback = callback;
            m_NotificationService.Subscribe(this);
        }

        /// <summary>
        /// Unsubscribe to notifications.
        /// </summary>
        public void Unsubscribe()
        {
            // Unregistering comes first so that no notification arrives after the callback is
            // cleared.
            m_NotificationService.Unsubscribe(this);
            Callback = null;
        }

        #endregion
    }
}
