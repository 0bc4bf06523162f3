/*
 * Relays block interface changes from an event broker to registered subscribers.
 * SubscribeInterface stores a notification type, a set of change flags and a callback, and the
 * broker's Added, Deleted and Changed events stay attached only while at least one subscription
 * exists. Each broker event becomes a NotificationProxyItem, collected in one list per event kind
 * from the batch's first event to its last. On the last event the batch is raised once, with the
 * combined change flags and a notification type mapped from the event cause, to each subscription
 * whose type matches and whose flags overlap. The subscription itself is passed to the callback as
 * the IMemberChanges that exposes the batch's items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.Core.EventHandling;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Notifications
{
    [DebuggerDisplay("{m_EventBroker}")]
    internal sealed class ExternalNotificationServer : IBlockInterfaceNotificationService
    {
        /// <summary>
        /// Supplies the Added, Deleted and Changed events and the Declaration that is named in
        /// error messages.
        /// </summary>
        readonly IEventBroker m_EventBroker;
        readonly IMemberStructuralView m_StructuralView;

        /// <summary>
        /// Kept in ascending id order, because each new id is the last entry's id plus one; lookups
        /// scan from the end.
        /// </summary>
        readonly List<Subscription> m_Subscriptions;

        /// <summary>
        /// Guards AttachEventBroker and DetachEventBroker so the handlers are never added or
        /// removed twice.
        /// </summary>
        bool m_EventBrokerAttached;

        /// <summary>
        /// Batches of each event kind are gathered separately, so an Added batch and a Changed
        /// batch in progress never mix.
        /// </summary>
        readonly List<NotificationProxyItem> m_AddedNotificationItems;
        readonly List<NotificationProxyItem> m_DeletedNotificationItems;
        readonly List<NotificationProxyItem> m_ChangedNotificationItems;

        public ExternalNotificationServer(IEventBroker eventBroker)
        {
            // Checked before use, because the next statement reads eventBroker.Declaration.
            m_EventBroker = eventBroker ?? throw new ArgumentNullException("eventBroker");

            // MemberView immer überprüfen, um Ereignisse ignorieren zu können, die schon gefeuert wurden
            // z.B. bei jedem Name-Change ein Event vom eigenen Owner (dieser Fall wird im Dataserver mit Hilfe
            // von DisableVersioningChecks ausgelöst, siehe Declaration2.DataServer.cs)
            // default ist ein MemberView mit DisableVersioningChecks = true, damit dieser eigene Owner ignoriert wird.
            // => im External Notification server immer auf einen struktureierten MemberView schalten.
            m_StructuralView = (IMemberStructuralView)eventBroker.Declaration.GetService(typeof(IMemberStructuralView)) ?? throw new InvalidOperationException("not able to get MemberView");
            ((IMemberView)m_StructuralView).DisableVersioningChecks = false;

            m_Subscriptions = new List<Subscription>();
            m_AddedNotificationItems = new List<NotificationProxyItem>();
            m_DeletedNotificationItems = new List<NotificationProxyItem>();
            m_ChangedNotificationItems = new List<NotificationProxyItem>();
        }

        int IBlockInterfaceNotificationService.SubscribeInterface(NotificationType notificationType, BlockInterfaceChangeType changesOfInterest, Action<NotificationType, BlockInterfaceChangeType, IMemberChanges> notificationHandler)
        {
            if (notificationHandler == null)
            {
                throw new ArgumentNullException("notificationHandler", "The callback that handles the notification must not be null!");
            }
            // Ids follow the last subscription, not the count: with ids 1, 2, 3, removing 2 gives
            // 4 next, while removing 3 leaves [1, 2] and reuses 3.
            int subscriptionId = 1; //neue subscription ID, falls Liste leer ist

            if (m_Subscriptions.Count > 0)
            {
                subscriptionId = m_Subscriptions[m_Subscriptions.Count - 1].SubscriptionId + 1;
            }

            Subscription newSubscription = new Subscription(subscriptionId, notificationType, changesOfInterest, notificationHandler);
            m_Subscriptions.Add(newSubscription);

            // Attaching is idempotent, so many subscriptions still mean one set of broker
            // handlers.
            AttachEventBroker();

            return subscriptionId;
        }

        void IBlockInterfaceNotificationService.UnsubscribeNotification(int notificationId)
        {
            // Only the first match from the end is removed; an unknown id removes nothing, but the
            // empty check below still runs.
            for (int i = m_Subscriptions.Count - 1; i >= 0; i--)
            {
                var subscription = m_Subscriptions[i];
                if (subscription.SubscriptionId == notificationId)
                {
                    m_Subscriptions.RemoveAt(i);
                    break;
                }
            }
            // Detaching when the last subscription is gone also releases the broker's reference; a
            // later SubscribeInterface attaches again.
            if (m_Subscriptions.Count == 0)
            {
                DetachEventBroker();
            }
        }

        /// <summary>
        /// Returns null when no subscription has the id, which GetChangedMembers(int) passes on to
        /// ChangedMemberContainer.
        /// </summary>
        private Subscription GetSubscriptionById(int id)
        {
            for (int i = m_Subscriptions.Count - 1; i >= 0; i--)
            {
                Subscription subscription = m_Subscriptions[i];
                if (subscription.SubscriptionId == id)
                {
                    return subscription;
                }
            }
            return null;
        }

        private void AttachEventBroker()
        {
            if (m_EventBrokerAttached)
            {
                return;
            }
            // The same method groups are used in DetachEventBroker, so removal matches these
            // additions.
            m_EventBroker.Added += EventBrokerAddedHandler;
            m_EventBroker.Deleted += EventBrokerDeletedHandler;
            m_EventBroker.Changed += EventBrokerChangedHandler;
            m_EventBrokerAttached = true;
        }

        private void DetachEventBroker()
        {
            if (!m_EventBrokerAttached)
            {
                return;
            }
            m_EventBroker.Added -= EventBrokerAddedHandler;
            m_EventBroker.Deleted -= EventBrokerDeletedHandler;
            m_EventBroker.Changed -= EventBrokerChangedHandler;
            m_EventBrokerAttached = false;
            // PLC-15250/PBT-24278 Ask event broker to remove its reference to us in order to not call a disposed object
            ((IEventBrokerClient)m_EventBroker).ReleaseExternalNotificationServer();
        }

        private void EventBrokerAddedHandler(object sender, AddedEventArgs e)
        {
            // Added items carry no original name path; OriginalNamePath later computes it from the
            // member as found in the view.
            var proxyItemAdded = new NotificationProxyItem(m_StructuralView, null, e.MemberID, BlockInterfaceChangeType.Added, null);
            ManageAndRaiseNotifications(m_AddedNotificationItems, e, proxyItemAdded, BlockInterfaceChangeType.Added);
        }

        private void EventBrokerDeletedHandler(object sender, DeletedEventArgs e)
        {
            // Deleted items keep the name path from the event arguments, so the path is known
            // without looking the member up in the view.
            var proxyItemDeleted = new NotificationProxyItem(m_StructuralView, e.MemberNamePath, e.MemberID, BlockInterfaceChangeType.Deleted, null);
            ManageAndRaiseNotifications(m_DeletedNotificationItems, e, proxyItemDeleted, BlockInterfaceChangeType.Deleted);
        }

        private void EventBrokerChangedHandler(object sender, ChangedEventArgs e)
        {
            // The Changed flag is always set, on top of the flags mapped from the changed
            // property.
            BlockInterfaceChangeType changes = GetChangeType(e.ChangedProperty) | BlockInterfaceChangeType.Changed;

            // Such an event returns before any proxy item is created, so it never becomes part of
            // a batch.
            if (e.EventCause == EventCause.ParameterChangeOneWay && e.HasChanged(MemberProperty.Instance)) //Hier wird eine MemberVariable überschrieben wenn der Member aus einem sich verändernden UDT entfernt wird
            {
                // MemberContainer member has been directly accessed (e.g. via new Declaration data server but not changeable via UI)
                return;
            }

            // Sets an extra flag, so subscribers can filter on this cause through their change
            // flags.
            if (e.EventCause == EventCause.ParameterChangeOther)
            {
                changes |= BlockInterfaceChangeType.ParameterChangeOther;
            }

            IMember member = null;
            List<string> originalNamePath = null;
            // The name path is resolved eagerly only for name changes of a non-root member that do
            // not come from undo; otherwise it stays null and the proxy item resolves it lazily.
            if ((changes & BlockInterfaceChangeType.Name) != 0 // PBT-27091 Optimization
                && e.MemberID != MemberID.Root && !e.IsFromUndoAction) // PBT-26116 PBT-21800 PBT-19354 Optimization
            {
                member = ((IMemberRoot)m_StructuralView).Find(e.MemberID);
                originalNamePath = BlockInterface.Utilities.GetNamePath(member);
                // The member found in the view already has its new name, so the last path segment
                // is replaced by OldValue: path [A, B] renamed from Old to B becomes [A, Old].
                if (e.HasChanged(MemberProperty.Name)) // Changed or Deleted member was renamed, need to adjust GetOriginalNamePath
                {
                    originalNamePath[originalNamePath.Count - 1] = e.OldValue ?? throw new ArgumentException("for a name change, the old value must be given", nameof(e));
                }
            }
            var proxyItemChanged = new NotificationProxyItem(m_StructuralView, originalNamePath, e.MemberID, changes, member);
            ManageAndRaiseNotifications(m_ChangedNotificationItems, e, proxyItemChanged, changes);
        }

        private void ManageAndRaiseNotifications(List<NotificationProxyItem> notificationItems, SingleEventArgs e, NotificationProxyItem item, BlockInterfaceChangeType changes)
        {
            // Starting a batch discards any items left over from a batch that never saw its last
            // event.
            if (e.IsFirstEvent)
            {
                notificationItems.Clear();
            }
            notificationItems.Add(item);
            // An event that is both first and last forms a one-item batch that is raised at once.
            if (e.IsLastEvent)
            {
                // The batch is raised with the combined change flags of its events and the cause of its last event.
                foreach (INotificationProxyItem notificationItem in notificationItems)
                {
                    // Example: items with Name|Changed and Description|Changed raise
                    // Name|Description|Changed.
                    changes |= notificationItem.Changes;
                }
                Raise(changes, e.EventCause, notificationItems);
                // The same list object is handed to subscribers, so their items are only valid
                // during the callback; after this Clear they see an empty list.
                notificationItems.Clear();
            }
        }

        private void Raise(BlockInterfaceChangeType changes, EventCause eventCause, List<NotificationProxyItem> notificationItems)
        {
            // there is nobody interested in this change
            if (m_Subscriptions.Count == 0)
            {
                return;
            }

            // Throws ArgumentOutOfRangeException for a cause not listed in the mapping, before any
            // subscriber is called.
            var notificationType = MapEventCauseToNotificationType(eventCause);

            // Matches are collected into a separate list first, so a handler that subscribes or
            // unsubscribes does not change the list being enumerated.
            var subscriptionsToBeNotified = new List<Subscription>(m_Subscriptions.Count);

            foreach (Subscription subscription in m_Subscriptions)
            {
                if (subscription.ShouldBeNotified(notificationType, changes))
                {
                    subscriptionsToBeNotified.Add(subscription);
                }
            }

            // no subscription is interested in such a change -> immediately (and silently) quit
            if (subscriptionsToBeNotified.Count == 0)
            {
                return;
            }

            // An exception from any handler is wrapped with the declaration, the flags and the
            // item list, and the remaining subscriptions are not notified.
            try
            {
                foreach (Subscription subscription in subscriptionsToBeNotified)
                {
                    subscription.Notify(this, notificationItems, notificationType, changes);
                }
            }
            catch (Exception ex)
            {
                throw new BlockInterfaceException(string.Format("{0}: caught exception while sending overall changes={1}{2}", m_EventBroker.Declaration, changes, GetInfo(notificationItems)), ex);
            }
        }

        /// <summary>
        /// Only these causes are mapped; each subscriber then receives a batch only if its own
        /// notification type equals the mapped one.
        /// </summary>
        private static NotificationType MapEventCauseToNotificationType(EventCause eventCause)
        {
            // mapping of EventCause to NotificationType (at this level/from the perspective of submit interfaces, not the more detailed Declaration)
            // (because notification type (e.g. submit interface yes or no) is defined per subscriber)
            switch (eventCause)
            {
                case EventCause.ParameterChangeOneWay:
                    return NotificationType.CommandProgramAndIO;
                case EventCause.ConstantChange:
                case EventCause.ParameterChangeOther:
                case EventCause.PropertyChange:
                case EventCause.ProgramChange:
                case EventCause.InitChange:
                    return NotificationType.CommandProgram;
                case EventCause.ParameterChangeBidi:
                    return NotificationType.CommandIO;
                default:
                    throw new ArgumentOutOfRangeException("eventCause", eventCause, null);
            }
        }

        /// <summary>
        /// Lists each item on its own line, so the text can be appended directly after the flags in
        /// the exception message.
        /// </summary>
        private static string GetInfo(List<NotificationProxyItem> notificationItems)
        {
            if (notificationItems == null || notificationItems.Count == 0)
            {
                return "  <no proxy items>";
            }
            var sb = new StringBuilder();
            foreach (NotificationProxyItem proxyItem in notificationItems)
            {
                sb.AppendLine();
                sb.Append(proxyItem);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps a single member property to one change flag, None to a fixed set of five flags that
        /// leaves out DataType, and a combination bit by bit: Name plus Comment gives
        /// Name|Description.
        /// </summary>
        private static BlockInterfaceChangeType GetChangeType(MemberProperty reason)
        {
            switch (reason)
            {
                case MemberProperty.Name:
                    return BlockInterfaceChangeType.Name;
                case MemberProperty.CreationTime:
                    return BlockInterfaceChangeType.CreationDate;
                case MemberProperty.Comment:
                    return BlockInterfaceChangeType.Description;
                case MemberProperty.BitOffset:
                    return BlockInterfaceChangeType.Address;
                case MemberProperty.Version:
                    return BlockInterfaceChangeType.MemberVersion;
                case MemberProperty.Type:
                    return BlockInterfaceChangeType.DataType;
                // Instance has been directly accessed (e.g. via new Declaration data server but not changeable via UI)
                case MemberProperty.Instance:
                    return BlockInterfaceChangeType.InstanceHasBeenDirectlyAccessed;
                case MemberProperty.None:
                    return BlockInterfaceChangeType.Name | BlockInterfaceChangeType.CreationDate | BlockInterfaceChangeType.Address | BlockInterfaceChangeType.Description | BlockInterfaceChangeType.MemberVersion;
                default: // combined properties
                    var changes = BlockInterfaceChangeType.None;
                    // Tests all 32 bit positions and maps each set bit through a recursive call
                    // with that single bit.
                    for (int i = 0; i < 32; i++)
                    {
                        var mask = (MemberProperty)(1 << i);
                        // Skipping a mask equal to reason stops an unmapped single bit from
                        // recursing into this branch forever; such a bit contributes nothing, so
                        // the result is None.
                        if (reason.Has(mask) && reason != mask)
                        {
                            changes |= GetChangeType(mask);
                        }
                    }
                    return changes;
            }
        }

        /// <summary>
        /// Describes one broker event for subscribers; the member and its name path are looked up
        /// only on first access and then cached.
        /// </summary>
        private sealed class NotificationProxyItem : INotificationProxyItem
        {
            // internal members
            readonly IMemberView m_View;

            readonly MemberID m_MemberId;
            IEnumerable<string> m_MemberPath;
            readonly BlockInterfaceChangeType m_ChangeType;
            /// <summary>
            /// Given for some changed events; otherwise filled by the first read of Member.
            /// </summary>
            IMember m_Member;

            public NotificationProxyItem(IMemberView view, IEnumerable<string> originalMemberPath, MemberID memberId, BlockInterfaceChangeType changeType, IMember member)
            {
                m_View = view;
                m_MemberId = memberId;
                m_MemberPath = originalMemberPath;
                m_ChangeType = changeType;
                m_Member = member;
            }

            #region INotificationProxyItem Members

            BlockInterfaceChangeType INotificationProxyItem.Changes
            {
                get { return m_ChangeType; }
            }

            // returns the member that is in the current state in the runtime
            // (e.g. if this data item is to describe a deleted member; however only the last deleted is the current press version)
            public IMember Member => m_Member ?? (m_Member = ((IMemberRoot)m_View).Find(m_MemberId));

            // member container of the current member (in the current edit version)
            public IMemberContainer MemberContainer => MemberID == MemberID.Root ? (IMemberContainer)m_View : Member;

            // member id of the original member
            public MemberID MemberID => m_MemberId;

            /// <summary>
            /// Returns the path given at creation; otherwise an empty path for the root, or the
            /// current member's path, which is then cached.
            /// </summary>
            IEnumerable<string> INotificationProxyItem.OriginalNamePath
            {
                get
                {
                    if (m_MemberPath != null)
                    {
                        return m_MemberPath;
                    }
                    if (MemberID == MemberID.Root)
                    {
                        return new string[0];
                    }
                    m_MemberPath = BlockInterface.Utilities.GetNamePath(Member);
                    return m_MemberPath;
                }
            }

            #endregion

            public override string ToString()
            {
                // Used by GetInfo for exception messages; a member that cannot be found is shown
                // as "<no member>".
                return string.Format("ProxyItem({0}={1} '{2}'", m_MemberId, m_ChangeType, Member?.AccessPath.ToString() ?? "<no member>");
            }
        }

        /// <summary>
        /// Wraps the batch items for GetChangedMembers; when the two-argument constructor receives
        /// a null subscription, ChangedMembers is null instead of the items.
        /// </summary>
        private sealed class ChangedMemberContainer
        {
            readonly List<NotificationProxyItem> m_Items;

            public ChangedMemberContainer(List<NotificationProxyItem> items, Subscription subscription)
                : this(items)
            {
                if (subscription == null)
                {
                    // PBT-25839 Optimization: for non-TextInjection subscriptions, return an empty member list:
                    m_Items = null;
                }
            }

            public ChangedMemberContainer(List<NotificationProxyItem> items)
            {
                m_Items = items ?? throw new ArgumentNullException("items");
            }

            public IEnumerable<INotificationProxyItem> ChangedMembers => m_Items;
        }

        /// <summary>
        /// One registration. It is also the IMemberChanges handed to the handler, which is why
        /// Notify stores the server and the items on it first.
        /// </summary>
        private sealed class Subscription : IMemberChanges
        {
            private ExternalNotificationServer m_ExternalNotificationServer;
            private readonly Action<NotificationType, BlockInterfaceChangeType, IMemberChanges> m_NotificationHandler;
            private List<NotificationProxyItem> m_Items;

            public int SubscriptionId { get; }
            private NotificationType NotificationType { get; }
            private BlockInterfaceChangeType ChangesOfInterest { get; }

            public Subscription(int subscriptionId, NotificationType notificationType, BlockInterfaceChangeType changesOfInterest, Action<NotificationType, BlockInterfaceChangeType, IMemberChanges> notificationHandler)
            {
                SubscriptionId = subscriptionId;
                NotificationType = notificationType;
                ChangesOfInterest = changesOfInterest;
                m_NotificationHandler = notificationHandler;
            }

            public bool ShouldBeNotified(NotificationType notificationType, BlockInterfaceChangeType changesOfInterest)
            {
                // Needs an exact notification type match and any overlap in flags: an interest in
                // Name matches a batch with Name|Changed, while an interest in DataType does not
                // match Description|Changed.
                return notificationType == NotificationType && (changesOfInterest & ChangesOfInterest) != 0;
            }

            public void Notify(ExternalNotificationServer externalNotificationServer, List<NotificationProxyItem> items, NotificationType notificationType, BlockInterfaceChangeType changesOfInterest)
            {
                // Stored before the callback, because the handler calls GetChangedMembers from
                // inside it and that method needs both values.
                m_ExternalNotificationServer = externalNotificationServer;
                m_Items = items;
                m_NotificationHandler(notificationType, changesOfInterest, this);
            }

            #region IMemberChanges Members

            // methode to return a list of NotificationProxyItem, according to with subscriptionsID
            // this method is only used with textinjection
            IEnumerable<INotificationProxyItem> IMemberChanges.GetChangedMembers(int subscriptionId)
            {
                // Its own id needs no lookup; any other id is searched in the server, and an
                // unknown id leads to a null result.
                var wantedSubscription = subscriptionId == SubscriptionId ? this : m_ExternalNotificationServer.GetSubscriptionById(subscriptionId);

                return new ChangedMemberContainer(m_Items, wantedSubscription).ChangedMembers;
            }

            /// Returns all member changes
            IEnumerable<INotificationProxyItem> IMemberChanges.GetChangedMembers(BlockInterfaceChangeType changeTypes)
            {
                return new ChangedMemberContainer(m_Items).ChangedMembers;
            }

            #endregion
        }
    }
}
