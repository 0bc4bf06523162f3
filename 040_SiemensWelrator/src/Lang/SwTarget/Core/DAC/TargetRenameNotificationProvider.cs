/*
 * Tells subscribed ITargetRenameHandler instances when software targets are renamed. The first
 * Subscribe registers one callback for loaded S7ControllerTargetData changes in both the project
 * and the world scope and keeps each subscription id by scope. The last UnSubscribe ends both. On
 * each notification, the changed objects of that scope's subscription are loaded, including
 * deleted ones. An object is kept only if its Name attribute changed and its main target also
 * shows a Name change and gets an id from the core support. The list goes to every handler with a
 * flag telling whether the scope is read-only.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using TargetData = Siemens.Welrator.Lang.SwTarget.Core.DACPrivate.TargetData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.SwTarget.Core.DAC
{
    internal partial class TargetRenameNotificationProvider : ITargetRenameNotificationProvider
    {
        private readonly ICorePersistence m_CorePersistence;
        private readonly INotificationService m_NotificationService;
        private readonly ISwTargetCoreObjectSupport m_CoreSupport;
        /// <summary>
        /// This stays null while no handler is subscribed, and it is also the test for whether
        /// object-frame subscriptions exist.
        /// </summary>
        private Dictionary<NotificationType, NotificationId> m_ObjectFrameSubscriptionCookies;
        /// <summary>
        /// Handlers keyed by the cookie that Subscribe returned.
        /// </summary>
        private readonly IDictionary<int, ITargetRenameHandler> m_Handlers;
        private readonly ISWTargetResolver m_TargetResolver;
        /// <summary>
        /// Each Subscribe takes the current value and raises it by one, so cookies run 0, 1, 2 and
        /// so on.
        /// </summary>
        private int m_CookieCount;

        internal TargetRenameNotificationProvider(ICorePersistence corePersistence, INotificationService notificationService, ISwTargetCoreObjectSupport coreSupport, ISWTargetResolver targetResolver)
        {
            m_CorePersistence = corePersistence ?? throw new ArgumentNullException(nameof(corePersistence));
            m_NotificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            m_CoreSupport = coreSupport ?? throw new ArgumentNullException(nameof(coreSupport));
            m_TargetResolver = targetResolver ?? throw new ArgumentNullException(nameof(targetResolver));
            m_Handlers = new Dictionary<int, ITargetRenameHandler>();
        }

        public int Subscribe(ITargetRenameHandler handler)
        {
            int cookie = m_CookieCount++;
            // Subscribing the same handler twice gives two cookies, and it is then called twice
            // per notification.
            m_Handlers.Add(cookie, handler);
            if (m_ObjectFrameSubscriptionCookies == null)
            {
                m_ObjectFrameSubscriptionCookies = new Dictionary<NotificationType, NotificationId>();
                // The Project and World subscriptions share one callback; the notification type
                // tells it which stored id to use.
                m_ObjectFrameSubscriptionCookies.Add(NotificationType.Project, m_NotificationService.SubscribeNotification(NotificationType.Project,
                    ModelChangeTypes.Loaded, S7ControllerTargetData.TypeId, ModelChangedNotificationHandler));
                m_ObjectFrameSubscriptionCookies.Add(NotificationType.World, m_NotificationService.SubscribeNotification(NotificationType.World,
                    ModelChangeTypes.Loaded, S7ControllerTargetData.TypeId, ModelChangedNotificationHandler));
            }
            return cookie;
        }

        /// <summary>
        /// Drops the handler of the cookie; with the last handler gone the object-frame subscriptions are ended too, so the
        /// next Subscribe makes them anew. An unknown cookie is ignored.
        /// </summary>
        public void UnSubscribe(int cookie)
        {
            if (!m_Handlers.Remove(cookie) || m_Handlers.Count > 0 || m_ObjectFrameSubscriptionCookies == null)
            {
                return;
            }
            foreach (NotificationId notificationId in m_ObjectFrameSubscriptionCookies.Values)
            {
                m_NotificationService.UnsubscribeNotification(notificationId);
            }
            m_ObjectFrameSubscriptionCookies = null;
        }

        private void ModelChangedNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // The stored id for the scope restricts the changes to those of this provider's own
            // subscription.
            var renamedTargets = CollectChanges(modelChanges, m_ObjectFrameSubscriptionCookies[notificationType]);
            if (renamedTargets.Any())
                NotifyClients(notificationType, renamedTargets);
        }

        private IList<TargetData> CollectChanges(IModelChanges modelChanges, NotificationId relevantSubscriptionId)
        {
            var targets = new Dictionary<ICoreObject, TargetData>();
            // Each id is looked up on its own and filtered; one object can appear through several
            // ids, which the dictionary then merges.
            var changedObjectIds = modelChanges.GetChangedObjects(relevantSubscriptionId);
            foreach (var changedObjectId in changedObjectIds)
            {
                ILoadParams loadPar = new LoadParams();
                // Deleted objects still load so lookups don't fail, but IsNameChanged then drops
                // those marked deleted.
                loadPar.ReturnDeletedObjects = true;
                var changedObject = m_CorePersistence.ProjectContext.LookupInstance(changedObjectId, loadPar);

                if (!IsNameChanged(changedObject, modelChanges))
                {
                    continue;
                }

                // A rename reported on one object is credited to its main target.
                var renamedTarget = GetMainTargetForHPlc(changedObject);

                // The main target must show a Name change of its own. When an object resolves to
                // itself, this repeats the first check.
                if (!IsNameChanged(renamedTarget, modelChanges))
                {
                    continue;
                }

                // A null id means the mapper doesn't accept the object as a software target, so it
                // is not reported.
                var targetId = m_CoreSupport.TryGetSwTargetId(renamedTarget);
                if (targetId != null)
                {
                    if (targets.ContainsKey(renamedTarget))
                    {
                        // A target already collected is skipped, so each target is reported once
                        // per notification.
                        continue;
                    }
                    targets.Add(renamedTarget, new TargetData(renamedTarget.GetName(), targetId));
                    continue;
                }
            }

            return targets.Values.ToList();
        }

        /// <summary>
        /// A change counts only if the object is present and not deleted, and one of its changed
        /// attributes is named "Name", compared without regard to case.
        /// </summary>
        private bool IsNameChanged(ICoreObject target, IModelChanges modelChanges)
        {
            if (target == null || target.IsDeleted)
            {
                return false;
            }

            var objectChanges = modelChanges.GetObjectChanges(target.Id);

            if (objectChanges != null && objectChanges.IsAttributesChanged)
            {
                foreach (var change in objectChanges.GetChangedAttributes())
                {
                    if (change.AttributeName.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private ICoreObject GetMainTargetForHPlc(ICoreObject target)
        {
            ICoreObject controllerTarget = target;
            if (target == null || target.IsDeleted || target.IsDeleting)
            {
                return controllerTarget;
            }
            // Objects without a parent are returned without asking the resolver.
            if (target.GetParent() == null)
            {
                return controllerTarget;
            }

            if (m_TargetResolver != null)
                controllerTarget = m_TargetResolver.GetSWTarget(target);

            // A null result from the resolver falls back to the object itself.
            return controllerTarget ?? target;
        }

        private void NotifyClients(NotificationType notificationType, IEnumerable<TargetData> renamedTargets)
        {
            // Handlers are copied first, so a handler that subscribes or unsubscribes during its
            // callback doesn't disturb the loop.
            List<ITargetRenameHandler> handlers = new List<ITargetRenameHandler>(m_Handlers.Values);
            // Only Project and World are subscribed here, so World notifications get true and
            // Project ones get false.
            bool readOnlyContext = notificationType == NotificationType.World || notificationType == NotificationType.OfflineProject;
            // Every handler receives the same list instance.
            handlers.ForEach(c => c.OnTargetChanged(renamedTargets, readOnlyContext));
        }
    }
}
