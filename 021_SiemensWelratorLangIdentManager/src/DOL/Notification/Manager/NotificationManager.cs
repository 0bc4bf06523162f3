/*
 * Per-owner notification manager that passes notification queue entries to an ident notification
 * handler, either at once or deferred. Subscribe takes the object frame notification service and,
 * when a valid target is known, registers with the global notification manager, which then calls
 * HandleNotification with entries. PostponeEventHandling opens a deferral window. Entries that
 * arrive during the window are queued, and when the returned cookie is disposed they are handled
 * in arrival order, followed by one call that fires the collected ident notifications. Entries
 * that arrive while notifications are disabled, or while the handler has no valid context, are
 * dropped rather than queued.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    using Automation.ObjectFrame;
    using System;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame.Notification;
    using Automation.DomainModel;
    using PlcLanguages.Utilities;
    using PLInterface.Basics;
    using Handler.Interfaces;

    internal sealed class NotificationManager : IIdentLocalNotificationManager, IIdentLocalNotificationManagerPrivate
    {
        #region private member
        /// <summary>
        /// Null unless the target passed to the constructor passes the TargetData type check.
        /// </summary>
        private readonly ICoreObject m_Target;
        private readonly ICoreObject m_Parent;
        private readonly IIdentNotificationHandler m_NotificationHandler;
        private readonly IGlobalNotificationManager m_GlobalNotificationManager;
        private INotificationService m_OFNotificationService;
        /// <summary>
        /// Set by DisableNotifications and cleared by EnableNotifications; while it is true, every
        /// incoming entry is discarded.
        /// </summary>
        private bool m_Disabled;
        private readonly NotificationQueue m_NotificationQueue;
        /// <summary>
        /// Non-null while a postponing window is open, and it decides between queuing an entry and
        /// handling it at once.
        /// </summary>
        private IDisposable m_ActivePostponingNotificationCookie;

        private bool m_IsSubscribed;
        private bool m_IsBlockInterfaceAccessSupported;
        #endregion
        #region properties
        public bool IsSubscribed { get { return m_IsSubscribed; } }
        public bool IsDisabled { get { return m_Disabled; } }
        #endregion
        #region constructor
        /// <summary>
        /// Ctor of NotificationManager.
        /// </summary>
        /// <param name="parent">the context object of the notificationmanager</param>
        /// <param name="target">the target associated with the notificationmanager. can be null</param>
        /// <param name="handler">the handler which will be called dring the handling of the notifications</param>
        /// <param name="gnm">the global notification manager</param>
        /// <param name="isBlockInterfaceAccessSupported">whether the block interface is accessible</param>
        /// <param name="isInOnlineEnvironment">whether the manager runs in an online environment</param>
        internal NotificationManager(ICoreObject parent, ICoreObject target, IIdentNotificationHandler handler, IGlobalNotificationManager gnm, bool isBlockInterfaceAccessSupported, bool isInOnlineEnvironment = false)
        {
            if (null == parent)
            {
                throw new ArgumentNullException("parent");
            }
            if (null == handler)
            {
                throw new ArgumentNullException("handler");
            }
            if (null == gnm)
            {
                throw new ArgumentNullException("gnm");
            }
            // A target of another type is ignored without error; m_Target then stays null, so
            // Subscribe never registers with the global manager.
            if ((null != target) && target.IsTypeOf(TargetData.FullName))
            {
                m_Target = target;
            }
            m_Parent = parent;
            m_NotificationHandler = handler;
              
            m_GlobalNotificationManager = gnm;
            m_NotificationQueue = new NotificationQueue(handler);
            m_ActivePostponingNotificationCookie = null;
            m_IsBlockInterfaceAccessSupported = isBlockInterfaceAccessSupported;
            IsInOnlineEnvironment = isInOnlineEnvironment;
            m_IsSubscribed = false;
        }
        #endregion

        #region methods
        /// <summary>
        /// The method subscribes the owner of this manager to the owf notifications
        /// </summary>
        /// <param name="serviceProvider">Provider for the services used during the subscription</param>
        internal void Subscribe(IRequiredServicesForDoNotificationSubscription serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            m_OFNotificationService = serviceProvider.TryGetObjectFrameNotificationService();
            // Without the service the method returns early and IsSubscribed stays false.
            if (null == m_OFNotificationService)
            {
                return;
            }
            m_IsSubscribed = true;

            // With no target the manager counts as subscribed but receives no entries from the
            // global manager.
            if (null != m_Target)
            {
                m_GlobalNotificationManager.Subscribe(this, serviceProvider);
            }
        }

        internal void UnSubscribe()
        {
            // Called whether or not Subscribe registered this manager with the global manager.
            m_GlobalNotificationManager.Unsubscribe(this);
            m_OFNotificationService = null;
            m_IsSubscribed = false;
        }

        internal void DisableNotifications()
        {
            m_Disabled = true;
        }

        internal void EnableNotifications()
        {
            m_Disabled = false;
        }

        public IDisposable PostponeEventHandling()
        {
            // A nested call gets a do-nothing cookie, so only disposing the outermost cookie
            // drains the queue.
            if (null != m_ActivePostponingNotificationCookie)
            {
                return (OnDispose.DoNothing());
            }

            m_ActivePostponingNotificationCookie = OnDispose.Invoke(() =>
            {
                // The cookie is cleared only after draining, so an entry that arrives during the
                // drain is still queued and is picked up by the same loop.
                m_NotificationQueue.HandleCollectedEntries();
                m_ActivePostponingNotificationCookie = null;
                
                // At the end of all queued notifications, its time to merge the collection of ident notification into one
                m_NotificationHandler.FireCollectedIdentNotifications();
            });
            return (m_ActivePostponingNotificationCookie);
        }

        private bool IsNotificationHandlingDisabled()
        {
            return (m_Disabled || !IsNotificationHandlingPossible());
        }

        private bool IsNotificationHandlingPossible()
        {
            return (m_NotificationHandler.HasValidContext());
        }

        public void HandleNotification(INotificationQueueEntry entry)
        {
            // The check comes before queuing, so entries received while disabled are lost and are
            // not replayed after re-enabling.
            if (IsNotificationHandlingDisabled())
            {
                return;
            }

            if (null != m_ActivePostponingNotificationCookie)
            {
                m_NotificationQueue.AddNotificationStackEntry(entry);
            }
            else
            {
                entry.HandleNotification(m_NotificationHandler);
            }
        }

        #endregion

        #region IIdentLocalNotificationManager, IIdentLocalNotificationManagerPrivate
        ICoreObject IIdentLocalNotificationManager.Target { get { return m_Target; } }
        public ICoreObject ContextObject { get { return m_Parent; } }
        public bool AreUnitsSupported { get { return m_NotificationHandler.AreUnitsSupported; } }
        public bool IsBlockInterfaceAccessible { get { return m_IsBlockInterfaceAccessSupported; } }
        #endregion

        public bool IsInOnlineEnvironment { get; }
    }
}
