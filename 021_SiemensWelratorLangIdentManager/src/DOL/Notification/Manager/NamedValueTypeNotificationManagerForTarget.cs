/*
 * Fans out named value type change events of one software target to a list of local notification
 * managers, and keeps a single event subscription while at least one manager is registered. The
 * first Subscribe on an empty list gets the service factory, which is cached afterwards. It then
 * creates and registers a cookie for the target and attaches the change handler; later Subscribe
 * calls only add to the list. Unsubscribe removes a manager, and once the list is empty it
 * disposes the registration, which detaches the handler and unregisters the cookie. Each incoming
 * event becomes one collected notification, which is handed to every subscribed manager.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    #region Used Namespaces
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
    using Siemens.Welrator.PlcLanguages.IdentManager;
    using Siemens.Welrator.PlcLanguages.Utilities;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    #endregion

    /// <summary>
    /// Represents a Eventing Manager. Is able to subscribe to events of NamedValueTypes
    /// </summary>
    internal class NamedValueTypeNotificationManagerForTarget
    {
        #region Private Member Variables
        /// <summary>
        /// Managers that receive each change event; the count decides when the eventing
        /// registration is created and when it is torn down.
        /// </summary>
        private readonly List<IIdentLocalNotificationManager> m_Subscriptions;
        /// <summary>
        /// Kept after the first successful lookup, so a later subscription on an emptied list
        /// reuses it and does not ask the service provider again.
        /// </summary>
        private INamedValueTypesServiceFactory m_NamedValueTypesServiceFactory;
        /// <summary>
        /// Holds the undo action for the current event registration; it is null while nothing is
        /// subscribed.
        /// </summary>
        private IDisposable m_EventingRegistration = null;

        public bool HasSubscriptions
        {
            get
            {
                return (m_Subscriptions.Count != 0);
            }
        }
        #endregion
        #region Constructor, Dispose

        public NamedValueTypeNotificationManagerForTarget()
        {
            m_Subscriptions = new List<IIdentLocalNotificationManager>();
        }
        #endregion

        #region public methods
        public void Subscribe(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription serviceProvider)
        {
            if (null == localNotificationManager)
            {
                throw new ArgumentNullException("localNotificationManager");
            }
            if (null == serviceProvider)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            // When the list is empty, the cookie is created for the target of whichever manager
            // subscribes first.
            if (m_Subscriptions.Count == 0)
            {
                if (null == m_NamedValueTypesServiceFactory)
                {
                    m_NamedValueTypesServiceFactory = serviceProvider.GetNamedValueTypesServiceFactory();

                    if (null == m_NamedValueTypesServiceFactory)
                    {
                        throw new IdentManagerException(@"RequiredService INamedValueTypesServiceFactory was not available during notification subscription");
                    }
                }

                ISwTarget swTarget = serviceProvider.GetSwTarget(localNotificationManager.Target);

                INamedValueTypesServiceCookie serviceCookie = m_NamedValueTypesServiceFactory.CreateCookie(swTarget);

                if (null == serviceCookie)
                {
                    throw new IdentManagerException(@"NamedValueType service Cookie was not available during notification subscription");
                }

                INamedValueTypesService namedValueTypesService = serviceCookie.Register();
                var eventing = namedValueTypesService.NamedValueTypesEventing;
                eventing.ChangeEvent += OnNamedValueTypeChangesHandler;

                // Wrapping the handler detach and the cookie unregistration in one disposable lets
                // Unsubscribe undo both with one call when the last manager leaves.
                m_EventingRegistration = OnDispose.Invoke(() => { 
                    eventing.ChangeEvent -= OnNamedValueTypeChangesHandler;
                    serviceCookie.Unregister(); 
                });
            }

            // A manager added twice appears twice in the list, and each Unsubscribe call removes
            // only one occurrence.
            m_Subscriptions.Add(localNotificationManager);
        }

        public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            if (m_Subscriptions.Contains(localNotificationManager))
            {
                m_Subscriptions.Remove(localNotificationManager);
            }

            // Only emptiness is checked here, so this also runs for a manager that was never in
            // the list; resetting the field to null means the registration is disposed at most
            // once.
            if (!HasSubscriptions)
            {
                if (null != m_EventingRegistration)
                {
                    m_EventingRegistration.Dispose();
                    m_EventingRegistration = null;
                }
            }
        }

        #endregion

        #region private methods

        private void OnNamedValueTypeChangesHandler(object sender, ChangedNamedValueTypesEventArgs changedNamedValueTypesEventArgs)
        {
            // A null argument or an event with reason Reassigned produces no notification.
            if(null == changedNamedValueTypesEventArgs || ChangeReason.Reassigned == changedNamedValueTypesEventArgs.Reason)
            {
                return;
            }

            // One notifier is built per event, and the same instance goes to every subscriber, so
            // each manager sees identical collected changes.
            NamedValueTypesChangedNotificationManager notifier = new NamedValueTypesChangedNotificationManager();
            notifier.CollectRelevantNotifications(changedNamedValueTypesEventArgs);

            // HandleNotification
            foreach (IIdentLocalNotificationManager notificationManager in m_Subscriptions)
            {
                notificationManager.HandleNotification(notifier);
            }
        }
        #endregion
    }
}
