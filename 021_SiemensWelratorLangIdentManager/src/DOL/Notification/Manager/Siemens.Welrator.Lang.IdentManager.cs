/*
 * Turns change batches from block logic and from a block-interface service into notification queue
 * entries and passes them to local subscribers. The two queue entries are each filled once by
 * CollectRelevantNotifications from one batch of object changes. They sort the affected core
 * objects into code-block, data-block and UDT-like collections. HandleNotification then replays
 * those collections to a handler inside the handler's transaction, skipping empty ones. The third
 * class subscribes to the block-interface service only while it has at least one local subscriber.
 * For each interface event it builds a matching queue entry, fills it and hands it to every
 * subscriber.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
    using PlChanges = Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.IecplObjectChangeTypes;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Queue entry for the OnBlockChanged key that records, per changed block, which kinds of
    /// change happened and, for renumbered blocks, their previous number. An instance is meant to
    /// be filled by CollectRelevantNotifications and then handed to handlers through
    /// HandleNotification.
    /// </summary>
    internal class BlockChangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Blocks of type Log, StepsequenceBlock, StepsequenceBlockStep7, OrganizationBlock or
        /// Function, each mapped to the change kinds found for it in the batch.
        /// </summary>
        private readonly IDictionary<ICoreObject, IList<NotificationChangeTypes>> m_CbChanged;
        /// <summary>
        /// Blocks of type GlobalDB or Instance_DB, each mapped to their change kinds.
        /// </summary>
        private readonly IDictionary<ICoreObject, IList<NotificationChangeTypes>> m_DbChanged;
        /// <summary>
        /// Blocks of type Authority, FunctionBlock or UserDefinedDataTypeVariableTag, each mapped
        /// to their change kinds; HandleNotification passes this map to two callbacks.
        /// </summary>
        private readonly IDictionary<ICoreObject, IList<NotificationChangeTypes>> m_UdtChanged;
        /// <summary>
        /// Data blocks whose Address changed, mapped to their positive old number; this map alone
        /// feeds OnConstDBAccessRefModified.
        /// </summary>
        private readonly IDictionary<ICoreObject, int> m_DbNumberChangedDict;
        /// <summary>
        /// Old numbers of renumbered data blocks and of renumbered OrganizationBlock, Function and
        /// step sequence blocks, shared by the code-block and data-block callbacks.
        /// </summary>
        private readonly IDictionary<ICoreObject, int> m_NumberChangedDict;
        /// <summary>
        /// Keyed by ObjectId rather than by core object so HandleNotification can look up a
        /// handler's ContextObjectId directly.
        /// </summary>
        private readonly IDictionary<ObjectId, ICoreObject> m_BlocksWithNameOrNamespaceChanges;

        private BlockChangedNotificationManager()
            : base(SubscriptionKeys.OnBlockChanged)
        {
            m_CbChanged = new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();
            m_DbChanged = new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();
            m_UdtChanged = new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();
            m_DbNumberChangedDict = new PEDictionary<ICoreObject, int>();
            m_NumberChangedDict = new PEDictionary<ICoreObject, int>();
            m_BlocksWithNameOrNamespaceChanges = new Dictionary<ObjectId, ICoreObject>();
        }

        /// <summary>
        /// The constructor is private, so this factory is the only way to obtain an instance; each
        /// call returns a fresh, empty entry.
        /// </summary>
        internal static BlockChangedNotificationManager CreateInstance()
        {
            return new BlockChangedNotificationManager();
        }

        #region INotificationQueueEntry Members

        /// <summary>
        /// Runs all callbacks inside the handler's transaction; the using block disposes it even if
        /// a callback throws. The name or namespace callback comes first and reaches only handlers
        /// that implement INamespaceChangedHandler and whose context object was renamed in this
        /// batch. The modified callbacks follow in a fixed order: code blocks, data blocks,
        /// data-block numbers, then UDT-like blocks.
        /// </summary>
        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            using (notificationHandler.Transaction())
            {
                INamespaceChangedHandler namespaceChangedHandler = notificationHandler as INamespaceChangedHandler;
                if (namespaceChangedHandler != null && m_BlocksWithNameOrNamespaceChanges.ContainsKey(namespaceChangedHandler.ContextObjectId))
                {
                    namespaceChangedHandler.OnNameOrNamespaceChanged();
                }

                if (m_CbChanged.Count > 0)
                {
                    // Both the code-block and the data-block callbacks receive the same number
                    // map, which holds old numbers of both kinds of block.
                    notificationHandler.OnBlockModified(m_CbChanged, m_NumberChangedDict);
                }
                if (m_DbChanged.Count > 0)
                {
                    notificationHandler.OnDataBlockModified(m_DbChanged, m_NumberChangedDict);
                }
                if (m_DbNumberChangedDict.Count > 0)
                {
                    notificationHandler.OnConstDBAccessRefModified(m_DbNumberChangedDict);
                }
                if (m_UdtChanged.Count > 0)
                {
                    // The UDT-like map goes first to OnMfbUDTModified and then to
                    // OnDataTypeModified, within the same transaction.
                    notificationHandler.OnMfbUDTModified(m_UdtChanged);
                    notificationHandler.OnDataTypeModified(m_UdtChanged);
                }
            }
        }

        #endregion

        /// <summary>
        /// Converts each changed object's flag set into a list of NotificationChangeTypes. Every
        /// flag is tested with (flags &amp; f) == f, so it counts only when all of its bits are
        /// set. Objects whose flags produce no kind at all are left out of every collection. The
        /// maps are filled with Add, so each core object is expected once per instance.
        /// </summary>
        public void CollectRelevantNotifications(IIecplObjectChanges objectChanges)
        {
            foreach (IIecplObjectChange change in objectChanges.GetChangedIecplObjects())
            {
                bool nameOrNamespaceChanged = false;
                // Every later collection and lookup uses the core object, not the IECPL wrapper,
                // so entries from different wrappers of the same block share one key.
                ICoreObject iecplObject = change.ChangedObject.CoreObject;

                //CR 328207: deleted blocks cause trouble while retrieving back references
                //for businesslayers which use ICoreObject as reference type.
                if (!CoreExtensionFacade.Instance.IsValidObject(iecplObject))
                {
                    continue;
                }

                IList<NotificationChangeTypes> pePairs = new List<NotificationChangeTypes>();

                BlockClass typ = change.ChangedObject.Blocktype;

                // MakeDataOffsetsValid is reported only when the object's timestamps say offsets
                // are now valid. If GetIECPLObject returns null, the null-conditional gives a null
                // timestamp and nothing is added for this flag.
                if ((change.ChangeTypes & PlChanges.DataOffsets) == PlChanges.DataOffsets)
                {
                    var timestamp = IecplUtilities.GetIECPLObject(iecplObject)?.TimeStamps;
                    if (timestamp != null && timestamp.OffsetsValid)
                        pePairs.Add(NotificationChangeTypes.MakeDataOffsetsValid);
                }

                // A name change and a namespace change both produce a single Name entry, and
                // either one marks the block for the namespace callback.
                if ((change.ChangeTypes & PlChanges.Name) == PlChanges.Name || (change.ChangeTypes & PlChanges.NamespaceId) == PlChanges.NamespaceId)
                {
                    pePairs.Add(NotificationChangeTypes.Name);
                    nameOrNamespaceChanged = true;
                }

                if ((change.ChangeTypes & PlChanges.CompilerInputInterface) == PlChanges.CompilerInputInterface)
                {
                    pePairs.Add(NotificationChangeTypes.InterfaceModified);
                }

                if ((change.ChangeTypes & PlChanges.CompilerMachinecode) == PlChanges.CompilerMachinecode)
                {
                    pePairs.Add(NotificationChangeTypes.StructureModified);
                }

                if ((change.ChangeTypes & PlChanges.IsFailSafe) == PlChanges.IsFailSafe)
                {
                    pePairs.Add(NotificationChangeTypes.IsFailSafe);
                }
                if ((change.ChangeTypes & PlChanges.FailsafeIntent) == PlChanges.FailsafeIntent)
                {
                    pePairs.Add(NotificationChangeTypes.HasFailsafeIntent);
                }

                // CurrentVersion matters only for GlobalDB blocks, where it is reported as
                // Expando; for every other type the flag is ignored.
                if ((change.ChangeTypes & PlChanges.CurrentVersion) == PlChanges.CurrentVersion && typ == BlockClass.GlobalDB)
                {
                    pePairs.Add(NotificationChangeTypes.Expando);
                }
                // Settings becomes CompileStatus for every block type except Log.
                if ((change.ChangeTypes & PlChanges.Settings) == PlChanges.Settings && typ != BlockClass.Log)
                {
                    pePairs.Add(NotificationChangeTypes.CompileStatus);
                }

                // MemoryLayout becomes OnlySymbolicAccess only for the four types listed below;
                // for any other type this flag adds nothing.
                if ((change.ChangeTypes & PlChanges.MemoryLayout) == PlChanges.MemoryLayout)
                {
                    switch (typ)
                    {
                        case BlockClass.StepsequenceBlock:
                        case BlockClass.OrganizationBlock:
                        case BlockClass.Log:
                        case BlockClass.GlobalDB:
                            pePairs.Add(NotificationChangeTypes.OnlySymbolicAccess);
                            break;
                    }
                }

                // Address is added to the kinds for every type, but an old number is recorded only
                // for data blocks and for OrganizationBlock, Function and the step sequence types.
                // For example, a GlobalDB renumbered from 5 gets 5 in both number maps. If no
                // usable old number is found, GetOldBlockNumber returns -1 and neither map gets an
                // entry, but the Address kind is still reported.
                if ((change.ChangeTypes & PlChanges.Address) == PlChanges.Address)
                {
                    pePairs.Add(NotificationChangeTypes.Address);
                    if (typ == BlockClass.GlobalDB || typ == BlockClass.Instance_DB)
                    {
                        // The ContainsKey guard stops a second change to the same data block in
                        // the batch from reading the old number again and adding a duplicate key.
                        if (!m_DbNumberChangedDict.ContainsKey(iecplObject))
                        {
                            int oldNumber = GetOldBlockNumber(objectChanges, change);
                            if (oldNumber > 0)
                            {
                                m_DbNumberChangedDict.Add(iecplObject, oldNumber);
                                m_NumberChangedDict.Add(iecplObject, oldNumber);
                            }
                        }
                    }
                    // These types are disjoint from the data-block types above, so a block fills
                    // at most one of the two number branches.
                    if (typ == BlockClass.OrganizationBlock || typ == BlockClass.Function || typ == BlockClass.StepsequenceBlock || typ == BlockClass.StepsequenceBlockStep7)
                    {
                        if (!m_NumberChangedDict.ContainsKey(iecplObject))
                        {
                            int oldNumber = GetOldBlockNumber(objectChanges, change);
                            if (oldNumber > 0)
                            {
                                m_NumberChangedDict.Add(iecplObject, oldNumber);
                            }
                        }
                    }
                }
                if ((change.ChangeTypes & PlChanges.ExecutionBehaviour) == PlChanges.ExecutionBehaviour)
                {
                    pePairs.Add(NotificationChangeTypes.UnitAccessibilityChanged);
                }

                // With no kinds collected there is nothing to report, so the block appears in none
                // of the maps, including the rename map.
                if (pePairs.Count == 0)
                {
                    continue;
                }
                // Block types not listed here are not added to any change map. Their Name flag
                // still reaches the rename map below.
                switch (typ)
                {
                    case BlockClass.Log:
                    case BlockClass.StepsequenceBlock:
                    case BlockClass.StepsequenceBlockStep7:
                    case BlockClass.OrganizationBlock:
                    case BlockClass.Function:
                        m_CbChanged.Add(iecplObject, pePairs);
                        break;
                    case BlockClass.GlobalDB:
                    case BlockClass.Instance_DB:
                        m_DbChanged.Add(iecplObject, pePairs);
                        break;
                    case BlockClass.Authority:
                    case BlockClass.FunctionBlock:
                    case BlockClass.UserDefinedDataTypeVariableTag:
                        m_UdtChanged.Add(iecplObject, pePairs);
                        break;
                }
                if (nameOrNamespaceChanged == true)
                {
                    // Uses Dictionary.Add, which throws ArgumentException if the same ObjectId is
                    // added twice to one instance.
                    m_BlocksWithNameOrNamespaceChanges.Add(iecplObject.Id, iecplObject);
                }
            }
        }

        /// <summary>
        /// Looks for the first changed attribute named "Address" and returns its old value unboxed
        /// to int. It returns -1 when there is no such attribute or its old value is null. It also
        /// returns -1 when GetOldValue throws InvalidOperationException on the last Address
        /// attribute. Callers accept only values greater than zero.
        /// </summary>
        private int GetOldBlockNumber(IIecplObjectChanges objectChanges, IIecplObjectChange change)
        {
            int number = -1;
            foreach (IObjectAttributeChange attrChange in objectChanges.GetChangedAttributes(change.ChangedObject))
            {
                if (attrChange.AttributeName == "Address")
                {
                    try
                    {
                        object oValue = attrChange.GetOldValue();
                        if (oValue != null)
                        {
                            number = (int)oValue;
                        }
                        // The loop ends after the first Address attribute whose old value could be
                        // read, even when that value was null and -1 is returned. After an
                        // InvalidOperationException the loop goes on to any later attribute.
                        break;
                    }
                    catch (InvalidOperationException)
                    {
                        number = -1;
                    }
                }
            }
            return number;
        }
    }
}

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    using Siemens.Automation.ObjectFrame;
    using PlChanges = Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.IecplObjectChangeTypes;
    using Siemens.Automation.ObjectFrame.Notification;    
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
    using System.Collections.Generic;

    /// <summary>
    /// Queue entry for the OnBlockCreatedDeleted key that sorts created and deleted blocks into
    /// per-category lists without duplicates. It is filled by CollectRelevantNotifications and then
    /// replayed by HandleNotification.
    /// </summary>
    internal class BlockCreatedDeletedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Created code blocks of type Function, OrganizationBlock, StepsequenceBlock,
        /// StepsequenceBlockStep7 or Log; the deleted list two lines below holds the same types.
        /// </summary>
        private readonly IList<ICoreObject> m_CreatedCodeBlocks;
        private readonly IList<ICoreObject> m_CreatedDataBlocks;
        /// <summary>
        /// Created blocks of type Authority or UserDefinedDataTypeVariableTag; the matching deleted
        /// list holds the same types.
        /// </summary>
        private readonly IList<ICoreObject> m_CreatedUdTs;
        private readonly IList<ICoreObject> m_DeletedCodeBlocks;
        private readonly IList<ICoreObject> m_DeletedDataBlocks;
        private readonly IList<ICoreObject> m_DeletedUdTs;

        //CR 328207: in OnBlock... all businesslayers which use position management can react on deleted FBTs and filter them.
        private readonly IList<ICoreObject> m_DeletedFbts;

        private BlockCreatedDeletedNotificationManager()
            : base(SubscriptionKeys.OnBlockCreatedDeleted)
        {
            m_CreatedCodeBlocks = new List<ICoreObject>();
            m_CreatedDataBlocks = new List<ICoreObject>();
            m_CreatedUdTs = new List<ICoreObject>();

            m_DeletedCodeBlocks = new List<ICoreObject>();
            m_DeletedDataBlocks = new List<ICoreObject>();
            m_DeletedUdTs = new List<ICoreObject>();

            m_DeletedFbts = new List<ICoreObject>();
        }

        /// <summary>
        /// Returns a fresh, empty entry; the constructor is private.
        /// </summary>
        internal static BlockCreatedDeletedNotificationManager CreateInstance()
        {
            return new BlockCreatedDeletedNotificationManager();
        }

        #region INotificationQueueEntry Members

        /// <summary>
        /// Within one transaction, each category is reported deletions first and creations second,
        /// in the order code blocks, data blocks, then UDT-like blocks. Deleted FunctionBlocks are
        /// reported last. Empty lists trigger no callback.
        /// </summary>
        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            using (notificationHandler.Transaction())
            {
                if (m_DeletedCodeBlocks.Count > 0)
                {
                    notificationHandler.OnBlockDeleted(m_DeletedCodeBlocks);
                }
                if (m_CreatedCodeBlocks.Count > 0)
                {
                    notificationHandler.OnBlockCreated(m_CreatedCodeBlocks);
                }
                
                if (m_DeletedDataBlocks.Count > 0)
                {
                    notificationHandler.OnBlockDeleted(m_DeletedDataBlocks);
                    // Data blocks also go to OnConstDBAccessRefCreatedDeleted, once for the
                    // deleted list and once, separately, for the created list.
                    notificationHandler.OnConstDBAccessRefCreatedDeleted(m_DeletedDataBlocks);
                }

                if (m_CreatedDataBlocks.Count > 0)
                {
                    notificationHandler.OnBlockCreated(m_CreatedDataBlocks);
                    notificationHandler.OnConstDBAccessRefCreatedDeleted(m_CreatedDataBlocks);
                }

                if (m_DeletedUdTs.Count > 0)
                {
                    notificationHandler.OnMfbUDTDeleted(m_DeletedUdTs);     
                }

                if (m_CreatedUdTs.Count > 0)
                {
                    notificationHandler.OnUDTCreated(m_CreatedUdTs);
                }

                //CR 328207: in OnBlock... all businesslayers which use position management can react on deleted FBTs and filter them.
                if (m_DeletedFbts.Count > 0)
                {
                    // OnFbtDeleted takes no list; it only signals that at least one FunctionBlock
                    // was deleted in this batch.
                    notificationHandler.OnFbtDeleted();
                }
            }
        }

        #endregion

        /// <summary>
        /// Classifies each changed object by its block type. Contains checks keep each core object
        /// at most once per list. Unlike the change manager, nothing here filters out invalid
        /// objects, so deleted blocks do reach the deleted lists. Block types not named in the
        /// switch are ignored.
        /// </summary>
        public void CollectRelevantNotifications(IIecplObjectChanges objectChanges)
        {
            foreach (IIecplObjectChange change in objectChanges.GetChangedIecplObjects())
            {
                //This object is either IECPLBlock, IECPLBlockModification or IECPLBlockTransaction
                //but the corresponding properties are not set if these properties could not be set in
                //Stl/Fbd graph. So using these properties as it is was relying on them being set which
                //is not correct.
                IIECPLObject iecplObject = change.ChangedObject;
                ICoreObject coreObject = iecplObject.CoreObject;

                // The block type comes straight from the IIECPLObject, following the comment
                // above.
                switch (iecplObject.Blocktype)
                {
                    case BlockClass.Function:
                    case BlockClass.OrganizationBlock:
                    case BlockClass.StepsequenceBlock:
                    case BlockClass.StepsequenceBlockStep7:
                    case BlockClass.Log:
                        // For code blocks, data blocks and UDT-like blocks, any change without the
                        // Create flag counts as a deletion, even if Delete is not set.
                        if ((change.ChangeTypes & PlChanges.Create) == PlChanges.Create)
                        {
                            if (!m_CreatedCodeBlocks.Contains(coreObject))
                            {
                                m_CreatedCodeBlocks.Add(coreObject);
                            }
                        }
                        else
                        {
                            if (!m_DeletedCodeBlocks.Contains(coreObject))
                            {
                                m_DeletedCodeBlocks.Add(coreObject);
                            }
                        }
                        break;

                    case BlockClass.GlobalDB:
                    case BlockClass.Instance_DB:
                        if ((change.ChangeTypes & PlChanges.Create) == PlChanges.Create)
                        {
                            if (!m_CreatedDataBlocks.Contains(coreObject))
                            {
                                m_CreatedDataBlocks.Add(coreObject);
                            }
                        }
                        else
                        {
                            if (!m_DeletedDataBlocks.Contains(coreObject))
                            {
                                m_DeletedDataBlocks.Add(coreObject);
                            }
                        }
                        break;

                    case BlockClass.Authority:
                    case BlockClass.UserDefinedDataTypeVariableTag:
                        if ((change.ChangeTypes & PlChanges.Create) == PlChanges.Create)
                        {
                            if (!m_CreatedUdTs.Contains(coreObject))
                            {
                                m_CreatedUdTs.Add(coreObject);
                            }
                        }
                        else
                        {
                            if (!m_DeletedUdTs.Contains(coreObject))
                            {
                                m_DeletedUdTs.Add(coreObject);
                            }
                        }
                        break;
                        
                    //CR 328207: in OnBlock... all businesslayers which use position management can react on deleted FBTs and filter them.
                    case BlockClass.FunctionBlock:
                        // FunctionBlocks are counted only when the Delete flag is set; their
                        // creations are not recorded here.
                        if ((change.ChangeTypes & PlChanges.Delete) == PlChanges.Delete)
                        {
                            if (!m_DeletedFbts.Contains(coreObject))
                            {
                                m_DeletedFbts.Add(coreObject);
                            }
                        }
                        break;
                }
            }
        }
    }
}

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame.Notification;    
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
    using System;

    /// <summary>
    /// Shares one set of block-interface service subscriptions among local subscribers. The service
    /// subscriptions exist only while the subscriber list is non-empty. Each event is turned into a
    /// freshly filled queue entry and passed to each subscriber's HandleNotification.
    /// </summary>
    internal sealed class BlockInterfaceNotificationManager
    {
        private readonly IBlockInterfaceNotificationService m_BISNotificationService;
        /// <summary>
        /// Local subscribers; Subscribe keeps at most one entry per handler.
        /// </summary>
        private readonly PEList<IIdentLocalNotificationManager> m_Subscriptions;

        /// <summary>
        /// Ids returned by the service, or null while not subscribed. The callbacks test them so
        /// events that arrive after the last unsubscribe are ignored.
        /// </summary>
        private int? m_CreateDeleteSubscriptionId;
        private int? m_ChangedSubscriptionId;
        private int? m_OffsetStateChangedSubscriptionId;

        public bool HasSubscriptions
        {
            get
            {
                return m_Subscriptions.Count != 0;
            }
        }

        public BlockInterfaceNotificationManager(IBlockInterfaceNotificationService bins)
        {
            if (bins == null) throw new ArgumentNullException("bins");
            m_BISNotificationService = bins;
            m_Subscriptions = new PEList<IIdentLocalNotificationManager>();
        }

        /// <summary>
        /// The service subscription is made when the list is empty, before the handler is added, so
        /// only the first subscriber triggers it. Adding a handler that is already present changes
        /// nothing.
        /// </summary>
        internal void Subscribe(IIdentLocalNotificationManager handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");

            if (m_Subscriptions.Count == 0)
            {
                SubscribeToBlockInterface_OnFirstClientRegister();
            }

            if (!m_Subscriptions.Contains(handler))
            {
                m_Subscriptions.Add(handler);
            }
        }

        /// <summary>
        /// Removing the last handler releases the service subscriptions. If the list is already
        /// empty, this still runs the release step, which then does nothing because every id is
        /// already null.
        /// </summary>
        internal void Unsubscribe(IIdentLocalNotificationManager handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");

            m_Subscriptions.Remove(handler);

            if (m_Subscriptions.Count == 0)
            {
                UnsubscribeFromBlockInterface_OnLastClientsUnsubscribe();
            }
        }

        /// <summary>
        /// Registers three deferred semantic-change subscriptions: one for Created and Deleted
        /// combined, one for Changed, and one for DataOffsetsInvalidated. Each id is kept for the
        /// matching release and for the callback's guard.
        /// </summary>
        private void SubscribeToBlockInterface_OnFirstClientRegister()
        {
            m_CreateDeleteSubscriptionId = m_BISNotificationService.SubscribeInterface(NotificationType.SemanticChangeDeferred,
                                                                                        BlockInterfaceChangeType.Created | BlockInterfaceChangeType.Deleted,
                                                                                        OnInterfaceItemCreatedDeleted);
            m_ChangedSubscriptionId = m_BISNotificationService.SubscribeInterface(NotificationType.SemanticChangeDeferred,
                                                                                        BlockInterfaceChangeType.Changed,
                                                                                        OnInterfaceItemChanged);
            m_OffsetStateChangedSubscriptionId = m_BISNotificationService.SubscribeInterface(NotificationType.SemanticChangeDeferred,
                                                                                        BlockInterfaceChangeType.DataOffsetsInvalidated,
                                                                                        OnOffsetStateChanged);
        }

        /// <summary>
        /// Each id is released only if present and then cleared, so calling this twice is harmless.
        /// </summary>
        private void UnsubscribeFromBlockInterface_OnLastClientsUnsubscribe()
        {
            if (m_ChangedSubscriptionId.HasValue)
            {
                m_BISNotificationService.UnsubscribeNotification(m_ChangedSubscriptionId.Value);
                m_ChangedSubscriptionId = null;
            }
            if (m_CreateDeleteSubscriptionId.HasValue)
            {
                m_BISNotificationService.UnsubscribeNotification(m_CreateDeleteSubscriptionId.Value);
                m_CreateDeleteSubscriptionId = null;
            }
            if (m_OffsetStateChangedSubscriptionId.HasValue)
            {
                m_BISNotificationService.UnsubscribeNotification(m_OffsetStateChangedSubscriptionId.Value);
                m_OffsetStateChangedSubscriptionId = null;
            }
        }

        /// <summary>
        /// The notification type, change type and member changes are not used here; the offset
        /// entry is filled without arguments.
        /// </summary>
        internal void OnOffsetStateChanged(NotificationType arg1, BlockInterfaceChangeType arg2, IMemberChanges memberChanges)
        {
            if (!m_OffsetStateChangedSubscriptionId.HasValue) return;
            OffsetChangedNotificationManager manager = OffsetChangedNotificationManager.CreateInstance();
            manager.CollectRelevantNotifications();
            NotificationManagerHelper.CopySubscriptions(m_Subscriptions).ForEach(h => h.HandleNotification(manager));
        }

        internal void OnInterfaceItemChanged(NotificationType arg1, BlockInterfaceChangeType arg2, IMemberChanges memberChanges)
        {
            if (!m_ChangedSubscriptionId.HasValue) return;
            MemberChangedNotificationManager manager = MemberChangedNotificationManager.CreateInstance();
            // The member changes and this subscription's id both go to the collection step of the
            // new entry.
            manager.CollectRelevantNotifications(memberChanges, m_ChangedSubscriptionId.Value);
            NotificationManagerHelper.CopySubscriptions(m_Subscriptions).ForEach(h => h.HandleNotification(manager));
        }

        internal void OnInterfaceItemCreatedDeleted(NotificationType arg1, BlockInterfaceChangeType arg2, IMemberChanges memberChanges)
        {
            if (!m_CreateDeleteSubscriptionId.HasValue) return;
            MemberCreatedDeletedNotificationManager manager = MemberCreatedDeletedNotificationManager.CreateInstance();
            // Created and deleted members share one subscription, so one entry collects both kinds
            // from the same member changes.
            manager.CollectRelevantNotifications(memberChanges, m_CreateDeleteSubscriptionId.Value);
            NotificationManagerHelper.CopySubscriptions(m_Subscriptions).ForEach(h => h.HandleNotification(manager));
        }
    }
}
