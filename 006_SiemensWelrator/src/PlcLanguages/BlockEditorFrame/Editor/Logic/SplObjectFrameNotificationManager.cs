/*
 * Wraps one ObjectFrame notification subscription for a single core object, taking the
 * notification service from the core object each time it is needed. TrySubscribe registers
 * NotificationHandler and keeps the returned id, returning false when the core object offers no
 * notification service. NotificationHandler drops the model change details and forwards only the
 * notification type and core object to the callback. Dispose unsubscribes with the stored id, so
 * it relies on an earlier successful TrySubscribe, which SplEditorNotificationArranger ensures by
 * storing and disposing only managers that subscribed.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    ///     Class that registers handlers in the ObjectFrame notification system for SPL editors.
    /// </summary>
    internal sealed class SplObjectFrameNotificationManager : ISplObjectFrameNotificationManager, IDisposable
    {
        /// <summary>
        ///     The core object.
        /// </summary>
        private ICoreObject m_CoreObject;

        /// <summary>
        ///     The object changed.
        /// </summary>
        private readonly ModelChangeTypes m_ObjectChanged;

        /// <summary>
        ///     The notification handler.
        /// </summary>
        private Action<NotificationType, ICoreObject> m_NotificationHandler;

        /// <summary>
        ///     The notification type.
        /// </summary>
        private readonly NotificationType m_NotificationType;

        /// <summary>
        ///     The notification identifier.
        /// </summary>
        private NotificationId m_NotificationId;

        internal SplObjectFrameNotificationManager(NotificationType notificationType, ModelChangeTypes objectChanged,
            ICoreObject coreObject, Action<NotificationType, ICoreObject> objectFrameNotificationHandler)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            if (objectFrameNotificationHandler == null)
            {
                throw new ArgumentNullException(nameof(objectFrameNotificationHandler));
            }

            m_NotificationType = notificationType;
            m_ObjectChanged = objectChanged;
            m_CoreObject = coreObject;
            m_NotificationHandler = objectFrameNotificationHandler;
        }

        bool ISplObjectFrameNotificationManager.TrySubscribe()
        {
            INotificationService notificationService = m_CoreObject.GetNotificationService();

            if (notificationService != null)
            {
                // The id is the only handle Dispose has to end this subscription.
                m_NotificationId = notificationService.SubscribeNotification(m_NotificationType, m_ObjectChanged,
                    m_CoreObject, NotificationHandler);

                return true;
            }

            return false;
        }

        private void NotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            // After Dispose the callback is null, so a late notification does nothing.
            m_NotificationHandler?.Invoke(notificationType, m_CoreObject);
        }

        void IDisposable.Dispose()
        {
            INotificationService notificationService = m_CoreObject.GetNotificationService();
            notificationService.UnsubscribeNotification(m_NotificationId);

            m_CoreObject = null;
            m_NotificationHandler = null;
        }
    }
}
