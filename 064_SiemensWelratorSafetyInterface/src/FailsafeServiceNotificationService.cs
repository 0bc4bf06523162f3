/*
 * Keeps a caller-owned dictionary of per-connection services in step with the project model. For
 * each registered connection it subscribes to model-change notifications on that connection's
 * controller target. When a watched target shows up among the changed objects, it finds the
 * connection whose offline or online target has that id. It then drops every subscription
 * belonging to that connection, removes the connection from the dictionary and disposes its
 * service. DisposeServices runs the same teardown for the targets of all connections in the
 * dictionary. The notification service is fetched lazily from the first valid offline target, so
 * an online target can be watched only after some offline target has been registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Handler for notification of TIA model changes to dispose services for a specific controller target
    /// </summary>
    public class FailsafeServiceNotificationService<T> where T : IDisposable
    {
        /// <summary>
        /// Index of the subscription id in each m_NotificationIds array. Index 1 holds the owning
        /// connection, which is read literally in DisposeService.
        /// </summary>
        private const int NotificationIdIndex = 0;
        /// <summary>
        /// Shared with the caller. Entries are removed here when their target is deleted or
        /// DisposeServices runs.
        /// </summary>
        private readonly Dictionary<IFailsafeConnection, T> m_OnlineServiceDictionary;
        /// <summary>
        /// Stays null until a valid offline target is registered. If that target's persistence does
        /// not provide the service, nothing is ever subscribed.
        /// </summary>
        private INotificationService m_NotificationService;
        /// <summary>
        /// Maps each watched target id to an array holding the subscription id and the connection
        /// that registered it.
        /// </summary>
        private readonly Dictionary<ObjectId, object[]> m_NotificationIds;
        private readonly ModelChangeTypes m_ModelChangeType;

        public FailsafeServiceNotificationService(Dictionary<IFailsafeConnection, T> onlineServiceDictionary, ModelChangeTypes changeType)
        {
            m_OnlineServiceDictionary = onlineServiceDictionary;
            m_ModelChangeType = changeType;
            m_NotificationIds = new Dictionary<ObjectId, object[]>();
        }

        /// <summary>
        /// A null connection is ignored. A valid offline target is subscribed. Otherwise the online
        /// target is subscribed, but only if it can be obtained and an earlier registration already
        /// created the notification service. Registering an already-watched target again does
        /// nothing.
        /// </summary>
        public void Register(IFailsafeConnection connection)
        {
            if (connection == null)
                return;

            if (IsOfflineTargetValid(connection.OfflineControllerTarget))
            {
                InitializeNotificationService(connection.OfflineControllerTarget);
                AddNotification(connection.OfflineControllerTarget, connection);
            }

            ICoreObject onlineTarget;
            if (m_NotificationService != null && !IsOfflineTargetValid(connection.OfflineControllerTarget) &&
                connection.TryGetOnlineControllerTarget(out onlineTarget))
            {
                AddNotification(onlineTarget, connection);
            }
        }

        /// <summary>
        /// True only for a non-null target that is neither being deleted nor already deleted.
        /// </summary>
        private bool IsOfflineTargetValid(ICoreObject controllerTarget)
        {
            return controllerTarget != null && !controllerTarget.IsDeleting && !controllerTarget.IsDeleted;
        }

        /// <summary>
        /// No-op when there is no notification service or the id is not watched.
        /// </summary>
        private void Unregister(ObjectId id)
        {
            if (m_NotificationService != null)
            {
                if (m_NotificationIds.ContainsKey(id))
                {
                    m_NotificationService.UnsubscribeNotification((NotificationId) m_NotificationIds[id][NotificationIdIndex]);
                    m_NotificationIds.Remove(id);
                }
            }
        }

        public void DisposeServices()
        {
            // Targets are collected into a separate array first, because DisposeService removes
            // entries from the dictionary being enumerated.
            var targets = GetArrayOfControllerTargetServices();
            foreach (var target in targets)
                DisposeService(target.Id);
        }

        private void InitializeNotificationService(ICoreObject controllerTarget)
        {
            if (m_NotificationService == null)
                m_NotificationService = controllerTarget.Persistence.GetService(typeof(INotificationService)) as INotificationService;
        }

        private void AddNotification(ICoreObject target, IFailsafeConnection connection)
        {
            if (m_NotificationService != null && target != null)
            {
                // One subscription per target id. If a second connection shares the target, the
                // array keeps the first connection.
                if (!m_NotificationIds.ContainsKey(target.Id))
                {
                    var id = m_NotificationService.SubscribeNotification(NotificationType.ModelChangedNotification, m_ModelChangeType, target,
                                                                         ControllerTargetDeleted);
                    m_NotificationIds.Add(target.Id, new object[] {id, connection});
                }
            }
        }

        /// <summary>
        /// Notification callback. The ids it collects can repeat, but a repeat is harmless: after
        /// the first disposal the connection is gone from the dictionary, so the later lookup finds
        /// no match.
        /// </summary>
        private void ControllerTargetDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            var idsToDispose = GetControllerTargetsOfServicesToDispose(changes);

            foreach (var id in idsToDispose)
                DisposeService(id);
        }

        /// <summary>
        /// Does nothing when no connection matches or its service is null. Otherwise it
        /// unsubscribes the given id and then every other subscription stored for the same
        /// connection, so both offline and online subscriptions end. Only then is the entry removed
        /// and the service disposed.
        /// </summary>
        private void DisposeService(ObjectId id)
        {
            var item = GetControllerTargetAndService(id);

            if (item.Key != null && item.Value != null)
            {
                Unregister(id);
                // ToList takes a snapshot, because Unregister removes keys from m_NotificationIds
                // while this loop runs.
                foreach (var targetId in m_NotificationIds.Where(n => Equals(n.Value[1], item.Key)).Select(n => n.Key).ToList())
                    Unregister(targetId);
                m_OnlineServiceDictionary.Remove(item.Key);
                item.Value.Dispose();
            }
        }

        private KeyValuePair<IFailsafeConnection, T> GetControllerTargetAndService(ObjectId id)
        {
            // The default pair has a null Key, which DisposeService treats as "no match".
            var controllerTargetAndService = new KeyValuePair<IFailsafeConnection, T>();

            foreach (var onlineInfo in m_OnlineServiceDictionary)
            {
                // The first connection whose offline or online target id equals id wins.
                if ((onlineInfo.Key.OfflineControllerTarget != null && onlineInfo.Key.OfflineControllerTarget.Id == id) ||
                    (onlineInfo.Key.OnlineControllerTarget != null && onlineInfo.Key.OnlineControllerTarget.Id == id))
                {
                    controllerTargetAndService = onlineInfo;
                    break;
                }
            }
            return controllerTargetAndService;
        }

        private IEnumerable<ObjectId> GetControllerTargetsOfServicesToDispose(IModelChanges changes)
        {
            var idsToDispose = new List<ObjectId>();

            foreach (var id in m_NotificationIds)
            {
                // Asks the change set which objects changed for each subscription. Only objects
                // that are themselves watched target ids are kept for disposal.
                foreach (var changedObject in changes.GetChangedObjects((NotificationId) id.Value[NotificationIdIndex]))
                {
                    if (m_NotificationIds.ContainsKey(changedObject))
                        idsToDispose.Add(changedObject);
                }
            }

            return idsToDispose;
        }

        private IEnumerable<ICoreObject> GetArrayOfControllerTargetServices()
        {
            var targets = new List<ICoreObject>();

            foreach (var connection in m_OnlineServiceDictionary.Keys)
            {
                // The offline target is preferred. The online target is added only when the
                // offline one is null or already listed.
                if (connection.OfflineControllerTarget != null && !targets.Contains(connection.OfflineControllerTarget))
                    targets.Add(connection.OfflineControllerTarget);
                else
                {
                    ICoreObject onlineTarget;

                    if(connection.TryGetOnlineControllerTarget(out onlineTarget))
                    {
                        if(!targets.Contains((onlineTarget)))
                        {
                            targets.Add(onlineTarget);
                        }
                    }
                }
            }

            var returnItems = new ICoreObject[targets.Count];
            targets.CopyTo(returnItems, 0);
            return returnItems;
        }
    }
}
