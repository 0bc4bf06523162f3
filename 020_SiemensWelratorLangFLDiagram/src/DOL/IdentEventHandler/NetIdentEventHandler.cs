using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler
{
    /// <summary>
    /// Manages symbol change notification of a network
    /// </summary>
    internal sealed class NetIdentEventHandler :
        IFLDNetIdentEventHandler, IDisposable
    {
        /// <summary>
        /// Disposed flag. Stores whether the object has already been disposed.
        /// </summary>
        private bool m_Disposed = false;

        /// <summary>
        /// Reference to identmanager object
        /// </summary>
        IIdentManager m_IdentManager;

        /// <summary>
        /// Unique id of the network
        /// </summary>
        int m_NetId;

        /// <summary>
        /// Subscription paramter of notification service.
        /// </summary>
        Automation.ObjectFrame.Notification.NotificationType m_NotificationType;

        /// <summary>
        /// Subscription paramter  of notification service 
        /// </summary>
        ExtendedIdentChangeTypes m_ExtendedIdentChangeTypes;

        /// <summary>
        /// Notification service cookie for subscription and unsubscription
        /// </summary>
        IIdentManagerCookie m_NotificationCookie;

        /// <summary>
        /// Notification service interface
        /// </summary>
        INotificationServiceIdent m_NotificationService;

        /// <summary>
        /// Handler for notification. Used for abstraction to DOL.
        /// </summary>
        IFLDNotificationHandler m_NotificationHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetIdentEventHandler"/> class.
        /// </summary>
        /// <param name="netId">The net unique id.</param>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="notificationHandler">The handler the notifications are passed to.</param>
        /// <param name="notificationType">The notification type to subscribe for.</param>
        /// <param name="extendedIdentChangeTypes">The extended change types to subscribe for.</param>
        /// <exception cref="System.ArgumentNullException">
        /// identManager
        /// notificationHandler
        /// </exception>
        public NetIdentEventHandler(int netId, IIdentManager identManager, IFLDNotificationHandler notificationHandler, Automation.ObjectFrame.Notification.NotificationType notificationType = Automation.ObjectFrame.Notification.NotificationType.Changed, ExtendedIdentChangeTypes extendedIdentChangeTypes = ExtendedIdentChangeTypes.UsageCount)
        {
            m_NetId = netId;
            m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
            m_NotificationType = notificationType;
            m_ExtendedIdentChangeTypes = extendedIdentChangeTypes;
            m_NotificationHandler = notificationHandler ?? throw new ArgumentNullException(nameof(notificationHandler));

            // Subscribing comes last, so every field read by Subscribe and by NotificationHandler
            // is already set when the first report can arrive.
            Subscribe();
        }

        /// <summary>
        /// Gets a value indicating whether the net was modified due to the ident update.
        /// Current behavior: Network object is invalidated and need manual update of PlugDescriptions if needed.
        /// True, when the manual update of invalidation is required
        /// </summary>
        public bool NetWasModified
        {
            // The constructor rejects a null handler, so this returns whatever the handler
            // recorded. It stays readable after disposal.
            get => m_NotificationHandler?.NetWasModified ?? false;
        }

        /// <summary>
        /// Subscribes this instance for symbol updates of ident manager.
        /// </summary>
        private void Subscribe()
        {
            // This throws InvalidCastException if the ident manager does not implement
            // IServiceProvider. If GetService returns null, the next line throws
            // NullReferenceException. Either exception escapes the constructor, so no instance
            // exists to dispose.
            m_NotificationService = (INotificationServiceIdent)((IServiceProvider)m_IdentManager).GetService(typeof(INotificationServiceIdent));
            // The returned cookie is the only key for UnsubscribeNotification and is passed with
            // every forwarded report.
            m_NotificationCookie = m_NotificationService.SubscribeForIdentsOfNet(m_NotificationType, m_ExtendedIdentChangeTypes, m_NetId, NotificationHandler);
        }

        /// <summary>
        /// Handles the ident change notifications
        /// </summary>
        /// <param name="notificationType">The notification type.</param>
        /// <param name="extendedIdentChangeTypes">The extended change types.</param>
        /// <param name="identChanges">The ident changes.</param>
        private void NotificationHandler(Automation.ObjectFrame.Notification.NotificationType notificationType, ExtendedIdentChangeTypes extendedIdentChangeTypes, IIdentChanges identChanges)
        {
            // Reports are dropped while no cookie is held. That covers any report delivered before
            // SubscribeForIdentsOfNet has returned and any after Unsubscribe has cleared the
            // cookie. Reports with null changes are dropped too.
            if(m_NotificationCookie != null && identChanges != null)
                m_NotificationHandler.NotificationHandler(m_NotificationCookie, notificationType, extendedIdentChangeTypes, identChanges);
        }

        /// <summary>
        /// Performs application-defined tasks associated with disposing or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        private void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }

            Unsubscribe();

            // The flag is set only after Unsubscribe returns. If unsubscribing throws, a later
            // Dispose tries again.
            m_Disposed = true;
        }

        /// <summary>
        /// Unsubscribes the ident notification service.
        /// </summary>
        private void Unsubscribe()
        {
            if (m_NotificationCookie != null && m_NotificationService != null)
            {
                m_NotificationService.UnsubscribeNotification(m_NotificationCookie);
                // Clearing the cookie stops NotificationHandler from forwarding late reports and
                // turns a repeated Unsubscribe into a no-op.
                m_NotificationCookie = null;
                m_NotificationService = null;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with disposing or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
