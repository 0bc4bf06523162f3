/*
 * Turns one named value type change event into grouped lists and maps of created, deleted and
 * modified named value types and named values, and later replays them to a notification handler.
 * CollectRelevantNotifications walks the change infos, maps changed property flags to notification
 * change types, and hands per-value changes to a private helper. HandleNotification reports the
 * groups inside one transaction in a fixed order: type deletions, value deletions, type creations,
 * value creations, type modifications, then value modifications; empty groups are skipped. Because
 * the instance is a queue entry, it can be handled at once or stored and replayed later.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    #region Used Namespaces
    using Automation.Basics.Collections.Generic;
    using Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;
    using System.Collections.Generic;
    using System.Linq;
    #endregion

    /// <summary>
    /// Manager collectng and propagating NamedValueType Events to Ident
    /// </summary>
    internal class NamedValueTypesChangedNotificationManager : NotificationQueueEntry
    {
        #region Member variables

        /// <summary>
        /// Maps a named value type to its type-level change kinds; only a type with at least one
        /// such kind gets an entry.
        /// </summary>
        private readonly IDictionary<INamedValueType, IList<NotificationChangeTypes>> m_ChangedItems;
        private readonly List<INamedValueType> m_DeletedItems;
        private readonly List<INamedValueType> m_CreatedItems;
        /// <summary>
        /// For a type flagged Created this holds all of its named values at collection time; for
        /// other types it holds only the values flagged Created in the per-value change infos.
        /// </summary>
        private readonly IDictionary<INamedValueType, IList<INamedValue>> m_CreatedNamedValues;
        /// <summary>
        /// For a type flagged Deleted this holds all of its named values at collection time; for
        /// other types it holds only the values flagged Deleted in the per-value change infos.
        /// </summary>
        private readonly IDictionary<INamedValueType, IList<INamedValue>> m_DeletedNamedValues;
        /// <summary>
        /// Per type, each modified named value with its change kinds, which are Name, Value or
        /// both.
        /// </summary>
        private readonly IDictionary<INamedValueType, IDictionary<INamedValue, IList<NotificationChangeTypes>>> m_ChangedNamedValues;
        #endregion

        #region Constructor
        public NamedValueTypesChangedNotificationManager()
            : base(SubscriptionKeys.OnNamedValueTypeChanged)
        {
            m_ChangedItems = new PEDictionary<INamedValueType, IList<NotificationChangeTypes>>();
            m_DeletedItems = new List<INamedValueType>();
            m_CreatedItems = new List<INamedValueType>();
            m_CreatedNamedValues = new Dictionary<INamedValueType, IList<INamedValue>>();
            m_DeletedNamedValues = new Dictionary<INamedValueType, IList<INamedValue>>();
            m_ChangedNamedValues = new Dictionary<INamedValueType, IDictionary<INamedValue, IList<NotificationChangeTypes>>>();
        }
        #endregion

        #region Methods
        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // The transaction scope is disposed when the block exits, including when a callback
            // throws.
            using (notificationHandler.Transaction())
            {
                if (m_DeletedItems.Count > 0)
                {
                    notificationHandler.OnNamedValueTypeDeleted(m_DeletedItems);
                }
                
                if(m_DeletedNamedValues.Count > 0)
                {
                    notificationHandler.OnNamedValueDeleted(m_DeletedNamedValues);
                }

                if (m_CreatedItems.Count > 0)
                {
                    notificationHandler.OnNamedValueTypeCreated(m_CreatedItems);
                }

                if(m_CreatedNamedValues.Count > 0)
                {
                    notificationHandler.OnNamedValueCreated(m_CreatedNamedValues);
                }

                if (m_ChangedItems.Count > 0)
                {
                    notificationHandler.OnNamedValueTypeModified(m_ChangedItems);
                }

                if (m_ChangedNamedValues.Count > 0)
                {
                    notificationHandler.OnNamedValueModified(m_ChangedNamedValues);
                }
            }
        }

        /// <summary>
        /// The dictionaries are keyed by type and filled with Add, so a type that occurs twice in
        /// one event throws ArgumentException.
        /// </summary>
        public void CollectRelevantNotifications(ChangedNamedValueTypesEventArgs objectChanges)
        {
            foreach (IChangeInfoNamedValueType objectChange in objectChanges.ChangeInfosForNamedValueTypes)
            {
                // Built new for each change info, so modification kinds never carry over from one
                // type to the next.
                IList<NotificationChangeTypes> modTypes = new List<NotificationChangeTypes>();
                
                if (objectChange.ChangedContent.HasFlag(ChangedProperty.Created))
                {
                    m_CreatedItems.Add(objectChange.NamedValueType);
                    // ToList snapshots the type's named values when the event is collected, so a
                    // later replay reports this snapshot and not the type's values at replay time.
                    m_CreatedNamedValues.Add(objectChange.NamedValueType, objectChange.NamedValueType.NamedValues.ToList());
                }

                if (objectChange.ChangedContent.HasFlag(ChangedProperty.Deleted))
                {
                    m_DeletedItems.Add(objectChange.NamedValueType);
                    m_DeletedNamedValues.Add(objectChange.NamedValueType, objectChange.NamedValueType.NamedValues.ToList());
                }

                // Name and DisplayName map to the same Name entry, so a change with both flags
                // still adds Name only once.
                if (objectChange.ChangedContent.HasFlag(ChangedProperty.Name) || objectChange.ChangedContent.HasFlag(ChangedProperty.DisplayName))
                {
                    modTypes.Add(NotificationChangeTypes.Name);
                }

                if (objectChange.ChangedContent.HasFlag(ChangedProperty.Type))
                {
                    modTypes.Add(NotificationChangeTypes.Type);
                }

                // Example: ChangedContent of Name | Values gives the modification kinds [Name,
                // Value].
                if (objectChange.ChangedContent.HasFlag(ChangedProperty.Values))
                {
                    modTypes.Add(NotificationChangeTypes.Value);
                }

                if (objectChange.ChangedContent.HasFlag(ChangedProperty.Accessibility))
                {
                    modTypes.Add(NotificationChangeTypes.Accessibility);
                }

                // A Unit change is reported as UnitAccessibilityChanged.
                if (objectChange.ChangedContent.HasFlag(ChangedProperty.Unit))
                {
                    modTypes.Add(NotificationChangeTypes.UnitAccessibilityChanged);
                }

                // The helper runs only when at least one named value change info carries a flag
                // other than None.
                if(objectChange.ChangedNamedValues.Any(nv => (ChangedProperty.None != nv.ChangedContent)))
                {
                    CollectNotificationsForNamedValueChanges(objectChange);
                }

                // A type flagged only Created or Deleted leaves modTypes empty and gets no
                // modification entry.
                if (modTypes.Count != 0)
                {
                    m_ChangedItems.Add(objectChange.NamedValueType, modTypes);
                }
            }
        }


        /// <summary>
        /// Splits the named value change infos of one type into created, deleted and modified
        /// values, then merges them into the member collections under that type.
        /// </summary>
        private void  CollectNotificationsForNamedValueChanges(IChangeInfoNamedValueType changeInfoNamedValueType)
        {
            List<INamedValue> createdNamedValues = new List<INamedValue>();
            List<INamedValue> deletedNamedValues = new List<INamedValue>();
            Dictionary<INamedValue, IList<NotificationChangeTypes>> changedNamedValues = new Dictionary<INamedValue, IList<NotificationChangeTypes>>();
            
            foreach(IChangeInfoNamedValue changeInfoNamedValue in changeInfoNamedValueType.ChangedNamedValues)
            {
                if(changeInfoNamedValue.ChangedContent.HasFlag(ChangedProperty.Created))
                {
                    createdNamedValues.Add(changeInfoNamedValue.NamedValue);
                }
                if(changeInfoNamedValue.ChangedContent.HasFlag(ChangedProperty.Deleted))
                {
                    deletedNamedValues.Add(changeInfoNamedValue.NamedValue);
                }
                // Only the Name and Value flags count as modifications here; any other flag on a
                // named value adds no change kind.
                List<NotificationChangeTypes> changeTypes = new List<NotificationChangeTypes>();
                if(changeInfoNamedValue.ChangedContent.HasFlag(ChangedProperty.Name))
                {
                    changeTypes.Add(NotificationChangeTypes.Name);
                }
                if(changeInfoNamedValue.ChangedContent.HasFlag(ChangedProperty.Value))
                {
                    changeTypes.Add(NotificationChangeTypes.Value);
                }
                // Example: a value flagged only Created goes into createdNamedValues but not into
                // changedNamedValues, while a value flagged Name | Value gets [Name, Value].
                if(changeTypes.Count != 0)
                {
                    changedNamedValues.Add(changeInfoNamedValue.NamedValue,changeTypes);
                }
            }

            // If the type itself was flagged Created, its full value list is already stored and
            // takes precedence over these per-value entries.
            if (createdNamedValues.Count != 0 && !m_CreatedNamedValues.ContainsKey(changeInfoNamedValueType.NamedValueType))
            {
                m_CreatedNamedValues.Add(changeInfoNamedValueType.NamedValueType, createdNamedValues);
            }
            // If the type itself was flagged Deleted, its full value list is already stored and
            // these per-value deletions are not added.
            if (deletedNamedValues.Count != 0 && !m_DeletedNamedValues.ContainsKey(changeInfoNamedValueType.NamedValueType))
            {
                m_DeletedNamedValues.Add(changeInfoNamedValueType.NamedValueType, deletedNamedValues);
            }
            // Only a type with at least one modified value gets an entry.
            if (changedNamedValues.Count != 0)
            {
                m_ChangedNamedValues.Add(changeInfoNamedValueType.NamedValueType, changedNamedValues);
            }
        }

        #endregion
    }
}
