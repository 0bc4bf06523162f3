/*
 * Keeps, per core object, an ident notification manager and an open-mode change manager, plus one
 * shared ObjectFrame Read subscription that the first of them creates. The ident manager queues
 * its changes, and when the Read notification arrives for that core object,
 * ObjectFrameNotificationHandler calls FireNotifications on whichever of the two managers exists.
 * Unsubscribing removes a manager first and then drops the Read subscription only once neither
 * kind remains for that core object. Each of the three maps holds at most one entry per core
 * object, since Dictionary.Add rejects a second one.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    ///     Class to abstract the notification registration topic.
    /// </summary>
    internal class SplEditorNotificationArranger : DlcBase, ISplEditorNotificationArranger
    {
        /// <summary>
        ///     The map between core objects and idents notifications.
        /// </summary>
        private readonly Dictionary<ICoreObject, ISplIdentNotificationManager> m_IdentNotificationManagersByCoreObjects =
            new Dictionary<ICoreObject, ISplIdentNotificationManager>();

        /// <summary>
        ///     The map between core objects and object frame notifications.
        /// </summary>
        private readonly Dictionary<ICoreObject, ISplObjectFrameNotificationManager>
            m_ObjectFrameNotificationManagersByCoreObject =
                new Dictionary<ICoreObject, ISplObjectFrameNotificationManager>();

        /// <summary>
        ///     The map between core objects and openModeProvider notifications.
        /// </summary>
        private readonly Dictionary<ICoreObject, ISplOpenModeChangeNotificationManager>
            m_OpenModeNotificationManagersByCoreObjects = new Dictionary<ICoreObject, ISplOpenModeChangeNotificationManager>();

        /// <summary>
        ///     Brings the notification manager and its notification handler in line
        ///     to remove the possibility of dead lock conditions.
        /// </summary>
        /// <param name="identManager"> The ident manager. </param>
        /// <param name="notificationType"> Type of the notification. </param>
        /// <param name="identChangeType"> Type of the ident change. </param>
        /// <param name="notificationHandler"> The notification handler. </param>
        /// <returns> The local subscription. </returns>
        IIdentManagerCookie ISplEditorNotificationArranger.SubscribeForIdentNotification(IIdentManager identManager,

            NotificationType notificationType, IdentChangeTypes identChangeType,

            Action<NotificationType, IdentChangeTypes, Dictionary<IIdent, ExtendedIdentChangeTypes>> notificationHandler)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager));
            }

            if (notificationHandler == null)
            {
                throw new ArgumentNullException(nameof(notificationHandler));
            }

            // The core object that keys all three maps comes from the ident manager's external
            // context, so the same object must be passed to the unsubscribe methods.
            ICoreObject coreObject = identManager.ExternalContext.ContextObject;

            ISplIdentNotificationManager identNotificationManager = new SplIdentNotificationManager(identManager,
                notificationType, identChangeType, notificationHandler);

            // The cookie returned to the caller is the manager's own subscription, which disposing
            // the manager also ends.
            IIdentManagerCookie identNotificationSubscription = identNotificationManager.Subscribe();

            // Add throws ArgumentException if this core object already has an ident manager, so
            // each core object allows one ident subscription at a time.
            m_IdentNotificationManagersByCoreObjects.Add(coreObject, identNotificationManager);

            // Only the first subscriber of this core object creates the Read subscription; later
            // calls find it in the map and reuse it.
            TrySubscribeToObjectFrameReadNotification(coreObject);

            return identNotificationSubscription;
        }

        void ISplEditorNotificationArranger.TryUnsubscribeFromIdentNotifications(ICoreObject coreObject)
        {
            // An unknown core object is ignored; a null one makes TryGetValue throw
            // ArgumentNullException.
            if (m_IdentNotificationManagersByCoreObjects.TryGetValue(coreObject,
                    out ISplIdentNotificationManager identNotificationManager))
            {
                identNotificationManager.Dispose();
                // The entry must be removed before TryUnsubscribeFromObjectFrameNotification,
                // which keeps the Read subscription while this map still holds the core object.
                m_IdentNotificationManagersByCoreObjects.Remove(coreObject);

                TryUnsubscribeFromObjectFrameNotification(coreObject);
            }
        }

        void ISplEditorNotificationArranger.UnsubscribeFromOpenModeProviderNotification(ICoreObject coreObject)
        {
            if (m_OpenModeNotificationManagersByCoreObjects.TryGetValue(coreObject,
                    out ISplOpenModeChangeNotificationManager openModeNotificationManager))
            {
                openModeNotificationManager.Dispose();
                m_OpenModeNotificationManagersByCoreObjects.Remove(coreObject);

                // The Read subscription survives here if an ident manager still uses this core
                // object.
                TryUnsubscribeFromObjectFrameNotification(coreObject);
            }
        }

        void ISplEditorNotificationArranger.SubscribeForOpenModeChangeNotification(ICoreObject coreObject,

            IOpenModeProvider openModeProvider, Action<object, EventArgs> openModeProviderOpenModeChanged)
        {
            if (openModeProvider == null)
            {
                throw new ArgumentNullException(nameof(openModeProvider));
            }

            if (openModeProviderOpenModeChanged == null)
            {
                throw new ArgumentNullException(nameof(openModeProviderOpenModeChanged));
            }

            // The command processor resolved from the working context is cast to
            // ICommandProcessorTopMultiCommandEvents; the explicit cast throws
            // InvalidCastException if it does not implement that interface.
            ISplOpenModeChangeNotificationManager openModeNotificationManager =
                new SplOpenModeChangeNotificationManager(
                    (ICommandProcessorTopMultiCommandEvents)WorkingContext.DlcResolver.Get<
                        Automation.CommonServices.ICommandProcessor>(),
                    openModeProvider, openModeProviderOpenModeChanged);
            // Subscribed before being stored, as for ident managers; Add throws on a second
            // open-mode subscription for the same core object.
            openModeNotificationManager.Subscribe();
            m_OpenModeNotificationManagersByCoreObjects.Add(coreObject, openModeNotificationManager);

            TrySubscribeToObjectFrameReadNotification(coreObject);
        }

        /// <summary>
        ///     Helper method to prevent multiple subscribers of ObjectFrame.Read notification with identical remote
        ///     notifier connections.
        /// </summary>
        /// <param name="coreObject">The core object for the notification.</param>
        private void TrySubscribeToObjectFrameReadNotification(ICoreObject coreObject)
        {
            // When TrySubscribe fails because the core object returns no notification service,
            // nothing is stored, so a later subscription retries and unsubscribing finds nothing
            // to dispose.
            if (!m_ObjectFrameNotificationManagersByCoreObject.ContainsKey(coreObject))
            {
                ISplObjectFrameNotificationManager readNotificationManager =
                    new SplObjectFrameNotificationManager(NotificationType.Read, ModelChangeTypes.AnyModelChanged,
                        coreObject, ObjectFrameNotificationHandler);
                if (readNotificationManager.TrySubscribe())
                {
                    m_ObjectFrameNotificationManagersByCoreObject.Add(coreObject, readNotificationManager);
                }
            }
        }

        private void TryUnsubscribeFromObjectFrameNotification(ICoreObject coreObject)
        {
            // The Read subscription is disposed only when neither an ident nor an open-mode
            // manager remains for the core object and a Read manager was actually stored.
            if (!m_IdentNotificationManagersByCoreObjects.ContainsKey(coreObject) && !m_OpenModeNotificationManagersByCoreObjects.ContainsKey(coreObject) && m_ObjectFrameNotificationManagersByCoreObject.ContainsKey(coreObject))
            {
                ISplObjectFrameNotificationManager readNotificationManager = m_ObjectFrameNotificationManagersByCoreObject[coreObject];
                readNotificationManager.Dispose();
                m_ObjectFrameNotificationManagersByCoreObject.Remove(coreObject);
            }
        }

        private void ObjectFrameNotificationHandler(NotificationType type, ICoreObject coreObject)
        {
            // The Read manager is created for Read only, yet the type is checked and any other
            // type is ignored.
            if (type == NotificationType.Read)
            {
                if (m_IdentNotificationManagersByCoreObjects.TryGetValue(coreObject,
                        out ISplIdentNotificationManager identNotificationManager))
                {
                    // Delivers the ident changes queued since the last Read and empties that
                    // queue.
                    identNotificationManager.FireNotifications();
                }

                if (m_OpenModeNotificationManagersByCoreObjects.TryGetValue(coreObject,
                        out ISplOpenModeChangeNotificationManager openModeNotificationManager))
                {
                    openModeNotificationManager.FireNotifications();
                }
            }
        }
    }
}
