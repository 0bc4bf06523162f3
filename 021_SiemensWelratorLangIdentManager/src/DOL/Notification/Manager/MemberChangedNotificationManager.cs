/*
 * Reduces the block interface member changes reported under an id to those that matter here and
 * delivers them to the identifier handler. CollectRelevantNotifications translates each member's
 * BlockInterfaceChangeType flags into a list of NotificationChangeTypes and keeps only members
 * with a non-empty list. HandleNotification passes the resulting map first to the interface-item
 * handler and then to the local-constant handler. Both calls run inside one transaction and share
 * one event dispatcher. The handler must also implement IBlockInterfaceMemberChangeHandler, or the
 * cast throws InvalidCastException.
 */
using System.Collections.Generic;

using Siemens.Automation.Basics.Collections.Generic;

using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.Block;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;

using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class MemberChangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Maps each changed member to its translated change kinds. CollectRelevantNotifications
        /// never stores an empty list.
        /// </summary>
        private readonly IDictionary<INotificationProxyItem, IList<NotificationChangeTypes>> m_ChangedItems;

        private MemberChangedNotificationManager()
            : base(SubscriptionKeys.OnInterfaceItemChanged)
        {
            m_ChangedItems = new PEDictionary<INotificationProxyItem, IList<NotificationChangeTypes>>();
        }

        internal static MemberChangedNotificationManager CreateInstance()
        {
            return new MemberChangedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // An empty map means no relevant change was found, so no transaction is opened and
            // neither handler is called.
            if (m_ChangedItems.Count <= 0)
            {
                return;
            }

            // The dispatcher is fetched once, before the transaction, so both calls below use the
            // same one.
            IIdentEventDispatcher eventDispatcher = notificationHandler.GetActiveEventDispatcher();
            using (notificationHandler.Transaction())
            {
                ((IBlockInterfaceMemberChangeHandler)notificationHandler).OnInterfaceItemModified(m_ChangedItems, eventDispatcher);
                notificationHandler.OnLocalConstantModified(m_ChangedItems, eventDispatcher);
            }
        }
       
        public void CollectRelevantNotifications(IMemberChanges modelChanges, int id)
        {

            foreach (var memberChanges in modelChanges.GetChangedMembers(id))
            {
                // A fresh list is created for each member, so the change kinds of one member never
                // leak into another's entry.
                IList<NotificationChangeTypes> changeTypes = new List<NotificationChangeTypes>();

                var changes = memberChanges.Changes;

                // Each test is true only when every bit of the flag is set. For example, changes
                // of Name|Type produce the list [Name, Type] in that order.
                if ( (changes & BlockInterfaceChangeType.Name) == BlockInterfaceChangeType.Name )
                {
                    changeTypes.Add(NotificationChangeTypes.Name);
                }

                if ( (changes & BlockInterfaceChangeType.Type) == BlockInterfaceChangeType.Type )
                {
                    changeTypes.Add(NotificationChangeTypes.Type);
                }

                if ((changes & BlockInterfaceChangeType.Accessibility) == BlockInterfaceChangeType.Accessibility)
                {
                    changeTypes.Add(NotificationChangeTypes.Accessibility);
                }

                if ( (changes & BlockInterfaceChangeType.AccessedArea) == BlockInterfaceChangeType.AccessedArea)
                {
                    changeTypes.Add(NotificationChangeTypes.AccessedArea);
                }

                // Value is added only for local constant members. A constant-value flag on any
                // other member contributes nothing, and such a member may end up with an empty
                // list and be dropped.
                if ((IdentManagerInternalHelper.IsLocalConstantMember(memberChanges.Member))
                    && (BlockInterfaceChangeType.LocalConstantValue == (changes & BlockInterfaceChangeType.LocalConstantValue)))
                {
                    changeTypes.Add(NotificationChangeTypes.Value);
                }

                // Only if any information changed which is relevant for the Instruction 
                // should the IIdentBlockNotification be sent
                if (changeTypes.Count > 0)
                {
                    m_ChangedItems.Add(memberChanges, changeTypes);
                }

            }
        }
        
    }
}
