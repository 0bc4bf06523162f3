/*
 * Keeps one global-constant notification manager per target and routes each local notification
 * manager's subscribe and unsubscribe calls to the manager for its target. A per-target manager is
 * created on the first subscription for a target, using the tag service, declaration data provider
 * and software target from the service provider. It is removed once its last subscriber leaves.
 * Local managers in an online environment are ignored in both directions, so nothing is created or
 * removed for them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.GlobalConstant
{
    /// <summary>
    /// This is associated to a target
    /// </summary>
    internal class GlobalConstantNotificationManager : IGlobalConstantNotificationManager
    {
        #region Attributes

        /// <summary>
        ///  (KEY) = Target (VALUE) = [GlobalConstantNotificationManagerPerTargetObject]
        /// </summary>
        private readonly Dictionary<ICoreObject, GlobalConstantNotificationManagerForTarget> m_Managers;
        #endregion

        #region Constructors
        	/// <summary>
        /// ctor
        /// </summary>
        public GlobalConstantNotificationManager()
        {
            // Keyed by the target core object taken from each local notification manager; empty
            // until the first offline subscription.
            m_Managers = new Dictionary<ICoreObject, GlobalConstantNotificationManagerForTarget>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subscribe to GlobalConstantChanged-Event
        /// </summary>
        /// <param name="localNotificationManager">local notificationManager</param>
        /// <param name="serviceProvider"></param>
        public void Subscribe(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription serviceProvider)
        {
            //no notifications for global constants in online environment
            if (localNotificationManager.IsInOnlineEnvironment)
                return;

            var target = localNotificationManager.Target;
            GlobalConstantNotificationManagerForTarget notificationForTarget;
            if (m_Managers.TryGetValue(target, out notificationForTarget) == false)
            {
                // retrieve dependencies for the new NotificationManager
                var tagService = serviceProvider.TryGetTagService(target);
                // A missing tag service aborts the subscription before any entry is added, so a
                // later call for the same target retries the creation.
                if (tagService == null)
                    throw new IdentManagerException("RequiredService ITagService was not available during notification subscription");

                var declarationDataProviderForTags = serviceProvider.GetDeclarationDataProviderForTags();
                var swTarget = serviceProvider.GetSwTarget(target);

                // This constructor throws ArgumentNullException when swTarget or the tag service's
                // notification service is null; the dictionary is then left unchanged as well.
                notificationForTarget = new GlobalConstantNotificationManagerForTarget(swTarget, tagService, declarationDataProviderForTags);
                m_Managers.Add(target, notificationForTarget);
            }
            // Called for new and existing managers alike; the per-target manager does not add a
            // local manager that is already subscribed.
            notificationForTarget.Subscribe(localNotificationManager);
        }

        /// <summary>
        /// Unsubscribe from GlobalConstantChanged-Event
        /// </summary>
        /// <param name="localNotificationManager">local notification manager</param>
        /// <remarks>This methods must not contain exceptions</remarks>
        public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            // Returns before touching the argument when no target has a manager.
            if (m_Managers.Count == 0)
                return;

            // do not unsubscribe in the online environment:
            // as there have been no subscriptions
            if (localNotificationManager.IsInOnlineEnvironment)
                return;

            var target = localNotificationManager.Target;
            GlobalConstantNotificationManagerForTarget notificationForTarget;
            if (m_Managers.TryGetValue(target, out notificationForTarget))
            {
                notificationForTarget.Unsubscribe(localNotificationManager);
                // Dropping the empty per-target manager means the next subscription for this
                // target builds a fresh one with newly retrieved services.
                if (notificationForTarget.HasSubscriptions == false)
                    m_Managers.Remove(target);
            }

        }

        /// <summary>
        /// True while at least one target has a manager; since empty managers are removed, this
        /// also means at least one local manager is subscribed.
        /// </summary>
        public bool HasSubscriptions
        {
            get { return m_Managers.Count > 0; }
        }
        #endregion
    }
}
