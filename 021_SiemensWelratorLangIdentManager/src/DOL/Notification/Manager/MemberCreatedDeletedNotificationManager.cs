/*
 * Splits the members changed under an id into created and deleted lists and delivers both to the
 * identifier handler. CollectRelevantNotifications checks the Created flag before the Deleted
 * flag. HandleNotification opens one transaction and first calls the interface-item and
 * local-constant handlers for created items, then the same pair for deleted items. It skips either
 * list when empty, so creations are always dispatched before deletions. Each call fetches the
 * active event dispatcher anew, and the handler must implement IBlockInterfaceMemberChangeHandler
 * for the cast to succeed.
 */
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;

using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class MemberCreatedDeletedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Filled only by CollectRelevantNotifications, in the order the members are reported.
        /// </summary>
        private readonly IList<INotificationProxyItem> m_CreatedItems;

        private readonly IList<INotificationProxyItem> m_DeletedItems;

        private MemberCreatedDeletedNotificationManager()
            : base(SubscriptionKeys.OnInterfaceItemCreatedDeleted)
        {
            m_CreatedItems = new List<INotificationProxyItem>();
            m_DeletedItems = new List<INotificationProxyItem>();
        }

        internal static MemberCreatedDeletedNotificationManager CreateInstance()
        {
            return new MemberCreatedDeletedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            using (notificationHandler.Transaction())
            {
                // Created items are handled before deleted ones, and both reach the interface-item
                // handler before the local-constant handler.
                if (m_CreatedItems.Count > 0)
                {
                    ((IBlockInterfaceMemberChangeHandler)notificationHandler).OnInterfaceItemCreated(m_CreatedItems, notificationHandler.GetActiveEventDispatcher());
                    notificationHandler.OnLocalConstantCreated(m_CreatedItems, notificationHandler.GetActiveEventDispatcher());
                }

                if (m_DeletedItems.Count > 0)
                {
                    ((IBlockInterfaceMemberChangeHandler)notificationHandler).OnInterfaceItemDeleted(m_DeletedItems, notificationHandler.GetActiveEventDispatcher());
                    notificationHandler.OnLocalConstantDeleted(m_DeletedItems, notificationHandler.GetActiveEventDispatcher());
                }
            }
        }

        public void CollectRelevantNotifications(IMemberChanges modelChanges, int id)
        {
            foreach (var memberChanges in modelChanges.GetChangedMembers(id))
            {
                // Members with the Created flag count as created, members with the Deleted flag
                // count as deleted; members that were only modified are skipped.
                if ((memberChanges.Changes & BlockInterfaceChangeType.Created) == BlockInterfaceChangeType.Created)
                {
                    m_CreatedItems.Add(memberChanges);
                }
                else if ((memberChanges.Changes & BlockInterfaceChangeType.Deleted) == BlockInterfaceChangeType.Deleted)
                {
                    m_DeletedItems.Add(memberChanges);
                }
            }
        }
    }

}
