/*
 * Keeps the ordered compile units of one block in step with the core objects linked to that block,
 * and turns object-store notifications into compile-unit change events for subscribers. Linked
 * units sit in three lookups at once: by position, by ObjectId and by RefID. m_Instances also
 * caches every unit instance that has been built, so one core object maps to one CompileUnit
 * object. InsertImplementation and RemoveImplementation change the lookups, the linked core
 * collection and the attach state one step at a time, and undo the finished steps when a later
 * step throws. Block-level changes come in either through a deferred link-change subscription that
 * calls Refresh, or through CheckConsistency, which compares the parent's load-relevant timestamp
 * with the last one seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Services.NotificationBroker;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.ProgammingStyle.TIAInterop;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using CompileUnitChangeTypes = Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.CompileUnitChangeTypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    /// <summary>
    /// Collection of CompileUnits
    /// </summary>
    [DebuggerDisplay("Count={Count}")]
    internal sealed partial class CompileUnitCollection : IDisposable, ICompileUnitCollection, ICompileUnitCollectionInternal, IEnumerable<ICompileUnit>, INotificationServiceCompileUnits
    {
        #region Fields

        /// <summary>
        /// Set as the very last step of Dispose. After that, insert and remove throw
        /// ObjectDisposedException, GetCompileUnitFromCoreObjectId returns null and
        /// UnsubscribeNotification does nothing.
        /// </summary>
        private bool m_Disposed;
        /// <summary>
        /// True when the parent block is an IOnlineBlock. An online collection never subscribes for
        /// link changes, because InitNotification returns early, and its builders construct
        /// OnlineCompileUnit instances instead of CompileUnit.
        /// </summary>
        private readonly bool m_IsOnlineCollection;
        /// <summary>
        /// Mirrors whether the deferred link-change subscription should exist. Only the
        /// IsEventingActive setter and the constructor write it, and CheckEventing turns it into a
        /// subscribe or release.
        /// </summary>
        private bool m_IsEventingActive;
        private IBlock m_Parent;
        private ProtectionProxy m_ProtectionProvider;
        /// <summary>
        /// The parent's LoadRelevantModified value as last seen by this collection. Refresh updates
        /// it, and so do the collection's own inserts and removals, so CheckConsistency only
        /// refreshes when the block changed elsewhere. The constructor leaves it at
        /// default(DateTime) until one of those paths or the LastLoadRelevantChange setter runs.
        /// </summary>
        private DateTime m_LastLoadRelevantChange;

        // all instances created for this collection, also those not (or no longer) linked
        private PEDictionary<ObjectId, CompileUnit> m_Instances;
        /// <summary>
        /// Linked units keyed by their core object id. It serves this[ICoreObject], and when
        /// eventing is switched off it becomes the only content of m_Instances.
        /// </summary>
        private PEDictionary<ObjectId, CompileUnit> m_ObjectIdToCompileUnit;
        /// <summary>
        /// Linked units in the same order as the linked core collection. Count, the int indexer,
        /// IndexOf and the browsable views all read this list.
        /// </summary>
        private List<CompileUnit> m_CompileUnitByIndex;
        /// <summary>
        /// Linked units keyed by RefID (the net id). TryGetCompileUnit, GetCompileUnit and the
        /// by-net-id delete and subscribe calls use it.
        /// </summary>
        private PEDictionary<int, CompileUnit> m_RefIdToCompileUnit;

        /// <summary>
        /// Non-null exactly while the deferred link-change subscription is active. InitNotification
        /// checks it so it does not subscribe twice, and ReleaseNotification and Dispose null it
        /// after unsubscribing.
        /// </summary>
        private NotificationBroker.ISubscription m_CollUpdSubscription;
        /// <summary>
        /// Gate for Refresh. It stays false until the constructor has filled the lookups, and
        /// RemoveImplementation sets it to false for its whole run, so a refresh cannot rebuild the
        /// lookups halfway through a removal.
        /// </summary>
        private bool m_CanRefresh;
        /// <summary>
        /// Source of RefIDs. It is seeded in the constructor with the RefIDs of the linked units
        /// and reinitialised by Refresh. Builders acquire fresh ids from it, and XML imports
        /// register their ids with AddUsedId.
        /// </summary>
        private readonly IIdProvider m_NetIdProvider;
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Shared by every notification converter this collection creates. It resolves
        /// attribute-set and relation ids once and maps notifications back to units through
        /// GetCompileUnitFromCoreObjectId.
        /// </summary>
        private readonly CompileUnitAttributeSetConverter m_AttributeSetConverter;
        /// <summary>
        /// Set to null by Dispose. The per-unit subscribe methods then return 0 and
        /// UnsubscribeNotification becomes a no-op.
        /// </summary>
        private ICoreObjectNotificationBroker m_NotificationBroker;

        #endregion

        #region Properties

        internal bool IsEventingActive
        {
            get
            {
                return m_IsEventingActive;
            }
            set
            {
                // Setting the current value again returns at once, so it neither resubscribes nor
                // runs a consistency check.
                if (m_IsEventingActive == value)
                {
                    return;
                }

                m_IsEventingActive = value;
                // Subscribes or releases the link-change subscription to match the new value. The
                // online and read-only cases are still skipped inside InitNotification.
                CheckEventing();

                if (!value)
                {
                    // With notifications off, changes that arrived without a callback are caught
                    // by the timestamp comparison, which may trigger a full Refresh.
                    CheckConsistency();
                    // Rebuilds the instance cache from the linked units only. Cached instances of
                    // core objects that are no longer linked drop out of the cache here, but they
                    // are not disposed.
                    m_Instances = new PEDictionary<ObjectId, CompileUnit>((IDictionary<ObjectId, CompileUnit>)m_ObjectIdToCompileUnit);
                }
            }
        }

        /// <summary>
        /// Write-only hook, so outside code can align the cached timestamp after it has changed the
        /// block, and the next CheckConsistency then does not treat that change as foreign.
        /// </summary>
        internal DateTime LastLoadRelevantChange
        {
            set
            {
                m_LastLoadRelevantChange = value;
            }
        }

        /// <summary>
        /// Exposed so that Builder can acquire new RefIDs, or register imported ones, against the
        /// same provider that tracks the linked units.
        /// </summary>
        internal IIdProvider NetIdProvider
        {
            get
            {
                return m_NetIdProvider;
            }
        }

        /// <summary>
        /// The ProtectionProxy is created lazily around the parent's CurrentProtectionState, which
        /// needs the parent to be an IBlockInternal. Every builder and every AttachToBlock call
        /// receive this one proxy, so a single SyncProtection call reaches all units that
        /// subscribed to it.
        /// </summary>
        private IProtectionStateProvider ProtectionProvider
        {
            get
            {
                return m_ProtectionProvider ?? (m_ProtectionProvider = new ProtectionProxy(((IBlockInternal)m_Parent).CurrentProtectionState));
            }
        }

        /// <summary>
        /// Counts only the linked units in the index list, not the cached instances in m_Instances.
        /// </summary>
        public int Count
        {
            get
            {
                return m_CompileUnitByIndex.Count;
            }
        }

        public IBlock Parent
        {
            get
            {
                return m_Parent;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Builds the lookups from the currently linked core objects and then applies the requested
        /// eventing state. The broker must not be null.
        /// </summary>
        internal CompileUnitCollection(IBlock parent, bool isEventingActive, ICoreObjectNotificationBroker notificationBroker)
        {
            m_Parent = parent;
            // The parent must also be an IBusinessLogicObject; its core object is the one whose
            // Sources links hold the compile units.
            m_CoreObject = ((IBusinessLogicObject)parent).CoreObject;
            m_IsEventingActive = isEventingActive;
            m_IsOnlineCollection = parent is IOnlineBlock;

            // This check runs after the first fields are already assigned, but an exception here
            // still abandons the whole object.
            if (notificationBroker == null)
            {
                throw new ArgumentNullException("notificationBroker");
            }
            m_NotificationBroker = notificationBroker;

            IMetaInfo metaInfo = m_CoreObject.Context.Meta;
            // Creating the converter resolves the attribute-set and relation ids from the meta
            // info here, once, instead of on each notification.
            m_AttributeSetConverter = new CompileUnitAttributeSetConverter(this, metaInfo);

            // The linked collection is disposed when the block ends. Only the units built from it,
            // and their data, outlive it.
            using (ICoreObjectCollection linkedCompileUnits = GetLinkedCompileUnits())
            {
                // Sizes all four lookups to the number of linked core objects; for example, five
                // linked objects give each dictionary and the list a capacity of five.
                int count = ((ICollection)linkedCompileUnits).Count;
                m_Instances = new PEDictionary<ObjectId, CompileUnit>(count);
                m_ObjectIdToCompileUnit = new PEDictionary<ObjectId, CompileUnit>(count);
                m_CompileUnitByIndex = new List<CompileUnit>(count);
                m_RefIdToCompileUnit = new PEDictionary<int, CompileUnit>(count);

                // Reads the RefID of every linked core object, so the id provider starts out
                // knowing which ids are already in use.
                int[] refIds = GetCompileUnitRefIds(linkedCompileUnits);
                m_NetIdProvider = new IdProvider(refIds);

                // m_Instances is still empty at this point, so every linked core object gets a new
                // unit through Builder.FromCoreObject, which also registers it in m_Instances.
                InitEmptyCollections(linkedCompileUnits);
            }

            // Subscribes only after the lookups are filled, so a notification handler never sees
            // half-built lookups.
            CheckEventing();
            // Set last: any Refresh requested before this point returns early.
            m_CanRefresh = true;
        }

        #endregion

        #region Initialization and Refresh

        /// <summary>
        /// Returns the parent's Sources links. The load parameters ask for ICompileUnitData in a
        /// loaded cluster, because the RefID is read from it right away. The caller owns the
        /// returned collection and must dispose it; every caller here does so through a using
        /// block.
        /// </summary>
        private ICoreObjectCollection GetLinkedCompileUnits()
        {
            ICoreObjectCollection linkedCompileUnits = m_CoreObject.GetLinkedObjects(
                Siemens.Automation.DomainModel.Parent4SourceData.Sources,
                GetLinkedObjectsFlags.AddToCollection | GetLinkedObjectsFlags.RemoveFromCollection);

            ILoadParams loadParams = new LoadParams();
            loadParams.AttributeSets.Add(typeof(ICompileUnitData));
            loadParams.LoadCluster = true;
            linkedCompileUnits.LoadParams = loadParams;

            return linkedCompileUnits;
        }

        /// <summary>
        /// Throws the lookups away and rebuilds them from the given linked collection, keeping unit
        /// instances through m_Instances. It runs after a link-change notification and from
        /// CheckConsistency.
        /// </summary>
        private void Refresh(ICoreObjectCollection linkedCompileUnits)
        {
            if (!m_CanRefresh)
            {
                return;
            }

            // The position and RefID lookups are cleared first; the ObjectId lookup is still
            // needed to find which units to detach.
            m_CompileUnitByIndex.Clear();
            m_RefIdToCompileUnit.Clear();

            foreach (CompileUnit compileUnit in m_ObjectIdToCompileUnit.Values)
            {
                // Each unit is detached before the rebuild. A unit whose core object is still
                // linked is re-attached by InitEmptyCollections; a unit that is no longer linked
                // stays detached but remains cached.
                compileUnit.DetachFromBlock();
            }
            m_ObjectIdToCompileUnit.Clear();

            int[] refIds = GetCompileUnitRefIds(linkedCompileUnits);
            // The id provider forgets ids of units that went away and learns ids that other code
            // added, so later AcquireId calls work from the current RefIDs.
            m_NetIdProvider.ReInitialise(refIds);

            // With no linked objects left, the lookups simply stay empty.
            if (((ICollection)linkedCompileUnits).Count != 0)
            {
                InitEmptyCollections(linkedCompileUnits);
            }

            // Re-applies the eventing state; if the subscription already exists, InitNotification
            // returns without subscribing again.
            CheckEventing();
            // Records the parent's current timestamp, so the next CheckConsistency does not
            // refresh again for the same change.
            m_LastLoadRelevantChange = ((IIECPLObject)m_Parent).TimeStamps.LoadRelevantModified;
        }

        /// <summary>
        /// Turns m_IsEventingActive into the subscription state. Both directions are idempotent,
        /// because InitNotification and ReleaseNotification check m_CollUpdSubscription.
        /// </summary>
        private void CheckEventing()
        {
            if (m_IsEventingActive)
            {
                ActivateEventing();
                return;
            }
            DeactivateEventing();
        }

        private void ActivateEventing()
        {
            InitNotification();
        }

        private void DeactivateEventing()
        {
            ReleaseNotification();
        }

        /// <summary>
        /// Appends one entry per linked core object, in link order, to all three lookups; callers
        /// clear them first. Example: links [X, Y] with X cached and Y not; X is reused, Y is
        /// built, both are attached, and they land at positions 0 and 1 under their ObjectIds and
        /// RefIDs.
        /// </summary>
        private void InitEmptyCollections(ICoreObjectCollection linkedCompileUnits)
        {
            for (int i = 0; i < ((ICollection)linkedCompileUnits).Count; i++)
            {
                ICoreObject coreObject = linkedCompileUnits[i];
                ObjectId objectId = coreObject.Id;

                CompileUnit compileUnit;
                if (!m_Instances.TryGetValue(objectId, out compileUnit))
                {
                    // Builder's Instance getter adds the new unit to m_Instances under this object
                    // id, so a later Refresh finds it instead of building another one.
                    compileUnit = (CompileUnit)GetBuilderForCoreObject(coreObject).Instance;
                }

                // The unit is attached before SyncCachedXmlData, so the sync runs with the
                // collection and the protection provider already known to the unit.
                compileUnit.AttachToBlock(this, ProtectionProvider);
                compileUnit.SyncCachedXmlData();

                m_CompileUnitByIndex.Add(compileUnit);
                m_RefIdToCompileUnit.Add(compileUnit.RefID, compileUnit);
                m_ObjectIdToCompileUnit.Add(objectId, compileUnit);
            }
        }

        /// <summary>
        /// Subscribes at most once, and never for a read-only context or an online collection. In
        /// those cases no link notification ever arrives and only CheckConsistency detects foreign
        /// changes.
        /// </summary>
        private void InitNotification()
        {
            if (m_CollUpdSubscription != null)
            {
                return;
            }
            if (m_CoreObject.Context.IsReadOnly)
            {
                return;
            }
            if (m_IsOnlineCollection)
            {
                return;
            }

            // Observes the Sources relation and collects added and removed link targets; when the
            // deferred batch ends, OnUnitCollectionChanged receives them.
            LinkChangeNotificationConverter converter = LinkChangeNotificationConverter.Create(
                Siemens.Automation.DomainModel.Parent4SourceData.Sources.Id,
                OnUnitCollectionChanged);

            // The subscription is on the parent block's core object, where the Sources links live,
            // and is delivered as a deferred notification.
            m_CollUpdSubscription = m_NotificationBroker.Subscribe(
                NotificationType.Deferred,
                ((IBusinessLogicObject)m_Parent).CoreObject,
                converter,
                false);
        }

        private void ReleaseNotification()
        {
            // Unsubscribing goes through UnsubscribeNotification, which does nothing once the
            // collection is disposed or the broker is gone.
            if (m_CollUpdSubscription != null)
            {
                UnsubscribeNotification(m_CollUpdSubscription.Id);
                m_CollUpdSubscription = null;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Runs the cleanup once; GC.SuppressFinalize then tells the runtime that no finalizer work
        /// is left for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }
            // With disposing false, nothing is released, since all the state here consists of
            // managed objects and subscriptions.
            if (!disposing)
            {
                return;
            }

            // Unsubscribes before the broker is nulled, because UnsubscribeNotification returns
            // early when there is no broker.
            if (m_NotificationBroker != null && m_CollUpdSubscription != null)
            {
                UnsubscribeNotification(m_CollUpdSubscription.Id);
                m_CollUpdSubscription = null;
            }
            m_NotificationBroker = null;

            if (m_RefIdToCompileUnit != null)
            {
                m_RefIdToCompileUnit.Clear();
            }
            if (m_ObjectIdToCompileUnit != null)
            {
                m_ObjectIdToCompileUnit.Clear();
            }
            if (m_CompileUnitByIndex != null)
            {
                m_CompileUnitByIndex.Clear();
            }

            // Disposes every cached unit, including those no longer linked to the block, because
            // m_Instances holds more than the three lookups.
            if (m_Instances != null && m_Instances.Count > 0)
            {
                foreach (CompileUnit compileUnit in m_Instances.Values)
                {
                    compileUnit.Dispose();
                }
                m_Instances.Clear();
            }

            // All references are dropped and m_Disposed is set last, so the m_Disposed checks
            // elsewhere see a fully torn-down collection.
            m_Parent = null;
            m_RefIdToCompileUnit = null;
            m_ObjectIdToCompileUnit = null;
            m_CompileUnitByIndex = null;
            m_Instances = null;
            m_Disposed = true;
        }

        #endregion

        #region ICompileUnitCollection Members

        public ICompileUnit this[int index]
        {
            get
            {
                // Out-of-range positions raise ArgumentException rather than
                // ArgumentOutOfRangeException; for example, with Count 3, index 3 is rejected.
                if (index < 0 || Count <= index)
                {
                    throw new ArgumentException("invalid index");
                }
                return m_CompileUnitByIndex[index];
            }
            set
            {
                // Assigning replaces the unit at an existing position. InsertImplementation in
                // replace mode throws where a plain insert would return false, and its bool result
                // is discarded here.
                InsertImplementation(index, value, true, false);
            }
        }

        /// <summary>
        /// Looks up only linked units: a core object that is unknown or no longer linked gives
        /// null. A null argument throws ArgumentNullException.
        /// </summary>
        public ICompileUnit this[ICoreObject coreObject]
        {
            get
            {
                if (coreObject == null)
                {
                    throw new ArgumentNullException("coreObject");
                }

                CompileUnit compileUnit;
                m_ObjectIdToCompileUnit.TryGetValue(coreObject.Id, out compileUnit);
                return compileUnit;
            }
        }

        public bool InsertCompileUnitAt(int index, ICompileUnit compileUnit)
        {
            // A plain insert: a duplicate core object, a unit of another block or a unit already
            // in the list gives false instead of an exception.
            return InsertImplementation(index, compileUnit, false, false);
        }

        /// <summary>
        /// The index is checked against the core collection, and 0..Count is valid, where Count
        /// appends. The method returns null if no core object could be created or if the insert
        /// fails; in the second case the new instance is disposed. An BRIVOBEX unit gets its network
        /// initialized only after it has been inserted.
        /// </summary>
        public ICompileUnit InsertNewCompileUnitAt(int index, ProgrammingLanguage language)
        {
            using (ICoreObjectCollection linkedCompileUnits = GetLinkedCompileUnits())
            {
                if (index < 0 || ((ICollection)linkedCompileUnits).Count < index)
                {
                    throw new ArgumentException("invalid index");
                }
            }

            // The new-unit builder uses the same protection provider and online flag as the rest
            // of this collection.
            ICompileUnitBuilder builder = GetBuilderForNewCompileUnit();
            builder.SetLanguage(language);
            // Reading CoreObjectValue is what creates the core object: the builder fills the
            // attribute initializers, acquires a RefID from NetIdProvider and creates the object,
            // transient if the parent is transient.
            if (builder.CoreObjectValue == null)
            {
                return null;
            }

            // Building the instance registers it in m_Instances under the new object id; the unit
            // already has a non-zero RefID, so InsertImplementation will not acquire another one.
            ICompileUnit compileUnit = builder.Instance;
            if (InsertImplementation(index, compileUnit, false, false))
            {
                if (compileUnit != null && language == ProgrammingLanguage.BRIVOBEX)
                {
                    // The network is initialized through a common service found from the parent,
                    // after the unit is linked and has its RefID mapped.
                    IEPCLExtensions.DlcLocater((IIECPLObject)m_Parent).GetCommonService<ISCLInitService>().InitBrivobexNetwork(compileUnit);
                }
                return compileUnit;
            }

            var unit = compileUnit as CompileUnit;
            if (unit != null)
            {
                unit.Dispose();
            }
            return null;
        }

        public bool ReplaceCompileUnitAt(int index, ICompileUnit otherUnit)
        {
            // Returns true whenever the indexer's setter does not throw, because that setter
            // discards InsertImplementation's result.
            this[index] = otherUnit;
            return true;
        }

        /// <summary>
        /// Out-of-range positions give null. The unit leaves all three lookups and its core object
        /// is unlinked but not deleted; the unit is detached and returned, and stays in
        /// m_Instances, so re-inserting it later reuses the same instance.
        /// </summary>
        public ICompileUnit RemoveCompileUnitAt(int index)
        {
            if (index < 0 || index >= m_CompileUnitByIndex.Count)
            {
                return null;
            }

            CompileUnit compileUnit = m_CompileUnitByIndex[index];
            if (RemoveImplementation(new ICompileUnit[] { compileUnit }, false, false))
            {
                return compileUnit;
            }
            return null;
        }

        /// <summary>
        /// Unlike RemoveCompileUnitAt, the core object is deleted, its ident locations are removed
        /// and the unit is marked deleted and dropped from the instance cache.
        /// </summary>
        public bool DeleteCompileUnitAt(int index)
        {
            if (index < 0 || index >= m_CompileUnitByIndex.Count)
            {
                return false;
            }

            CompileUnit compileUnit = m_CompileUnitByIndex[index];
            return RemoveImplementation(new ICompileUnit[] { compileUnit }, true, false);
        }

        public bool DeleteCompileUnitByNetId(int netID)
        {
            // GetCompileUnit throws ArgumentException for a net id that no linked unit has, so
            // nothing is deleted in that case.
            ICompileUnit compileUnit = GetCompileUnit(netID);
            return RemoveImplementation(new ICompileUnit[] { compileUnit }, true, false);
        }

        public bool DeleteRange(ICompileUnit[] compileUnits)
        {
            // A null array is treated as empty, which RemoveImplementation answers with false.
            return RemoveImplementation(compileUnits ?? new ICompileUnit[0], true, false);
        }

        public int IndexOf(ICompileUnit unit)
        {
            if (unit == null)
            {
                return -1;
            }
            // Searches the position list, so a unit that is cached but not linked yields -1.
            return Siemens.Welrator.PlcLanguages.Utilities.EnumerableExtensions.IndexOf<ICompileUnit>(m_CompileUnitByIndex, unit);
        }

        public bool DeleteAll()
        {
            // Passes the live position list itself. RemoveImplementation snapshots its entries
            // before removing anything, so emptying the list during the removal does not disturb
            // the loop. An empty collection yields false.
            return RemoveImplementation(m_CompileUnitByIndex, true, false);
        }

        public ICompileUnit TryGetCompileUnit(int netID)
        {
            CompileUnit compileUnit;
            // Net ids are RefIDs; only linked units are found, and an unknown id gives null
            // instead of an exception.
            if (m_RefIdToCompileUnit.TryGetValue(netID, out compileUnit))
            {
                return compileUnit;
            }
            return null;
        }

        public ICompileUnit GetCompileUnit(int netID)
        {
            ICompileUnit compileUnit = TryGetCompileUnit(netID);
            if (compileUnit == null)
            {
                throw new ArgumentException("The netID does not belong to a CompileUnit.", "netID");
            }
            return compileUnit;
        }

        /// <summary>
        /// Protects every unit with the same session, mode and password hash, and stops at the
        /// first unit that fails. No units counts as success; a single unit is handled directly
        /// without any reordering.
        /// </summary>
        public bool Protect(IBlockCryptSession cryptSession, ProtectionMode protectionMode, string passwordHash)
        {
            if (m_CompileUnitByIndex.Count == 0)
            {
                return true;
            }
            if (m_CompileUnitByIndex.Count == 1)
            {
                return m_CompileUnitByIndex[0].Protect(cryptSession, protectionMode, passwordHash);
            }

            // empty units first, so that a non-empty unit is handled last
            IList<CompileUnit> orderedUnits = m_CompileUnitByIndex.OrderBy(cu => !cu.IsEmpty ? 1 : 0).ToPEList();
            // OrderBy keeps the original order inside each group. Example: [A non-empty, B empty,
            // C non-empty] becomes [B, A, C], so C is handled last.
            CompileUnit lastUnit = orderedUnits.Last();
            // Since empty units sort first, an empty last unit means every unit is empty; All
            // stops at the first unit that returns false.
            if (lastUnit.IsEmpty)
            {
                return orderedUnits.All(cu => cu.Protect(cryptSession, protectionMode, passwordHash));
            }

            // All but the last unit are handled inside the scope returned by the parent's
            // TimeStamps.LockoutChanges(); only the final non-empty unit runs after that scope has
            // ended.
            using (((IIECPLObject)Parent).TimeStamps.LockoutChanges())
            {
                for (int i = 0; i < orderedUnits.Count - 1; i++)
                {
                    if (!orderedUnits[i].Protect(cryptSession, protectionMode, passwordHash))
                    {
                        return false;
                    }
                }
            }
            // The last non-empty unit decides the result once every earlier unit has succeeded.
            return lastUnit.Protect(cryptSession, protectionMode, passwordHash);
        }

        /// <summary>
        /// Mirrors Protect: empty units first, all but the last inside the timestamp lockout scope,
        /// and the last non-empty unit afterwards.
        /// </summary>
        public bool UnProtect(IBlockCryptSession cryptSession)
        {
            if (m_CompileUnitByIndex.Count == 0)
            {
                return true;
            }
            if (m_CompileUnitByIndex.Count == 1)
            {
                return m_CompileUnitByIndex[0].UnProtect(cryptSession);
            }

            // empty units first, so that a non-empty unit is handled last
            IList<CompileUnit> orderedUnits = m_CompileUnitByIndex.OrderBy(cu => !cu.IsEmpty ? 1 : 0).ToPEList();
            CompileUnit lastUnit = orderedUnits.Last();
            if (lastUnit.IsEmpty)
            {
                return orderedUnits.All(cu => cu.UnProtect(cryptSession));
            }

            using (((IIECPLObject)Parent).TimeStamps.LockoutChanges())
            {
                for (int i = 0; i < orderedUnits.Count - 1; i++)
                {
                    if (!orderedUnits[i].UnProtect(cryptSession))
                    {
                        return false;
                    }
                }
            }
            return lastUnit.UnProtect(cryptSession);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Both enumerator forms hand out a CompileUnitCollectionEnumerator over this
            // collection.
            return new CompileUnitCollectionEnumerator(this);
        }

        IEnumerator<ICompileUnit> IEnumerable<ICompileUnit>.GetEnumerator()
        {
            return new CompileUnitCollectionEnumerator(this);
        }

        #endregion

        #region ICompileUnitCollectionInternal Members

        public ICompileUnitBuilder GetBuilderForXmlImport(int refId)
        {
            // A refId of 0 makes the builder acquire a fresh id at once. Any non-zero id is
            // registered with the provider through AddUsedId when the core object is created.
            return Builder.FromXmlImport(m_Parent, ProtectionProvider, this, m_IsOnlineCollection, refId);
        }

        #endregion

        #region Internal Methods

        internal void CheckConsistency()
        {
            // Compares the parent's load-relevant timestamp with the last value recorded. Any
            // difference, including one caused before the first recording, leads to a full Refresh
            // from the linked objects.
            if (((IIECPLObject)m_Parent).TimeStamps.LoadRelevantModified != m_LastLoadRelevantChange)
            {
                using (ICoreObjectCollection linkedCompileUnits = GetLinkedCompileUnits())
                {
                    Refresh(linkedCompileUnits);
                }
            }
        }

        internal BrowsableCollection GetBrowsableCompileUnits()
        {
            // Both views are built over the live position list in link order; without an argument
            // the default browsing behavior is used.
            return new BrowsableCollection(m_CompileUnitByIndex, BrowsableCollectionBehavior.Default);
        }

        internal BrowsableCollection GetBrowsableCompileUnits(BrowsableCollectionBehavior browsableBehavior)
        {
            return new BrowsableCollection(m_CompileUnitByIndex, browsableBehavior);
        }

        internal void SyncProtection()
        {
            // If no unit or builder ever asked for the protection provider, there is no proxy yet
            // and nothing is raised.
            if (m_ProtectionProvider != null)
            {
                m_ProtectionProvider.SyncProtection();
            }
        }

        /// <summary>
        /// Maps a core object id to a unit for the notification converters. Cached instances are
        /// returned even when they are no longer linked.
        /// </summary>
        internal ICompileUnit GetCompileUnitFromCoreObjectId(ObjectId objectId)
        {
            if (m_Disposed)
            {
                return null;
            }

            CompileUnit instance;
            if (m_Instances.TryGetValue(objectId, out instance))
            {
                return instance;
            }

            // Without a context no lookup is possible, so the shared invalid placeholder is
            // returned and the converters skip it.
            if (m_CoreObject == null || m_CoreObject.Context == null)
            {
                return NullCompileUnit.Invalid;
            }

            // Deleted objects are asked for as well, so a deletion notification can still be
            // matched to its core object.
            ICoreObject coreObject = m_CoreObject.Context.LookupInstance(objectId, new LoadParams { ReturnDeletedObjects = true });
            if (coreObject == null)
            {
                return NullCompileUnit.Invalid;
            }
            // An object that is being deleted, or already deleted, gets its own placeholder that
            // carries the core object, not a live unit.
            if (coreObject.IsDeleting || coreObject.IsDeleted)
            {
                return new NullCompileUnit(coreObject);
            }

            // The new unit is attached to this collection and registered in m_Instances through
            // the builder, but it is not added to the position, ObjectId or RefID lookups.
            ICompileUnit compileUnit = GetBuilderForCoreObject(coreObject).Instance;
            ((CompileUnit)compileUnit).AttachToBlock(this, ProtectionProvider);
            return compileUnit;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Inserts a unit at a position, or with replace set, swaps out the unit at that position.
        /// It updates the position list, the ObjectId map, the attach state, the RefID map and,
        /// unless the call comes from a notification, the linked core collection, in that order.
        /// Each finished step is undone in the finally block if a later one throws or stops the
        /// chain.
        /// </summary>
        private bool InsertImplementation(int position, ICompileUnit insertCompileUnit, bool replace, bool byNotification)
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException("CompileUnitCollection");
            }
            // Positions run from 0 to Count, where Count appends; a replace also requires an
            // existing unit at the position, so Count itself is rejected.
            if (position < 0 || position > m_CompileUnitByIndex.Count)
            {
                throw new ArgumentException("invalid insert position", "position");
            }
            if (replace && position >= m_CompileUnitByIndex.Count)
            {
                throw new ArgumentException("invalid replace position", "position");
            }
            if (insertCompileUnit == null)
            {
                throw new ArgumentNullException("insertCompileUnit");
            }

            // Only this library's CompileUnit type can be stored, and it must already have a core
            // object.
            var compileUnit = insertCompileUnit as CompileUnit;
            if (compileUnit == null)
            {
                throw new ArgumentException("Parameter is not an BL implementation.", "insertCompileUnit");
            }
            if (insertCompileUnit.CoreObject == null)
            {
                throw new ArgumentException("BL object without CoreObject", "insertCompileUnit");
            }

            bool succeeded = false;
            using (ICoreObjectCollection linkedCompileUnits = GetLinkedCompileUnits())
            {
                // The core object must not be linked at a different position. Replace mode throws
                // on it, while a plain insert returns false.
                if (ExistsDublicate(position, compileUnit.CoreObject, linkedCompileUnits))
                {
                    if (replace)
                    {
                        throw new InvalidOperationException("The CoreObject of the given CompileUnit already exists in the collection!");
                    }
                    return false;
                }

                // A unit that belongs to another block is refused in the same two ways; a unit
                // with no parent is accepted.
                if (!IsFromSameBlock(compileUnit))
                {
                    if (replace)
                    {
                        throw new InvalidOperationException("It's not allowed to move/copy units from block to block!");
                    }
                    return false;
                }

                // progress flags, used to undo the partial work on failure
                bool addedToIndex = false;
                bool addedToRefIds = false;
                bool addedToObjectIds = false;
                bool attached = false;
                bool changedCoreCollection = false;

                ICoreObject replacedCoreObject = null;
                CompileUnit replacedUnit = null;
                int replacedRefId = 0;
                ObjectId replacedObjectId = ObjectId.Null;
                // The replaced unit's core object, RefID and ObjectId are captured first, both for
                // the swap and for restoring the lookups on failure.
                if (replace)
                {
                    replacedCoreObject = linkedCompileUnits[position];
                    replacedUnit = m_CompileUnitByIndex[position];
                    replacedRefId = replacedUnit.RefID;
                    replacedObjectId = replacedUnit.CoreObject.Id;
                }

                // The RefID is read from the unit's stored attributes, where 0 means no id has
                // been assigned yet.
                int refId = compileUnit.CoreObject.GetAttributeSet<ICompileUnitData>().RefID;
                bool refIdAcquired = false;

                try
                {
                    // If the unit is already in the list, no flag gets set, every later step is
                    // skipped and the method returns false.
                    if (!m_CompileUnitByIndex.Contains(compileUnit))
                    {
                        if (replace)
                        {
                            m_CompileUnitByIndex.RemoveAt(position);
                        }
                        m_CompileUnitByIndex.Insert(position, compileUnit);
                        addedToIndex = true;
                    }

                    if (addedToIndex && !m_ObjectIdToCompileUnit.ContainsKey(compileUnit.CoreObject.Id))
                    {
                        if (replace)
                        {
                            m_ObjectIdToCompileUnit.Remove(replacedObjectId);
                        }
                        m_ObjectIdToCompileUnit.Add(compileUnit.CoreObject.Id, compileUnit);
                        addedToObjectIds = true;
                    }

                    if (addedToObjectIds)
                    {
                        compileUnit.AttachToBlock(this, ProtectionProvider);
                        attached = true;
                    }

                    // Each following step runs only if the step before it actually changed
                    // something, so the flags always describe a prefix of the work.
                    if (attached)
                    {
                        // A unit without a RefID gets one from the provider, and it is written
                        // back into the core object's ICompileUnitData.
                        if (refId == 0)
                        {
                            refIdAcquired = true;
                            refId = NetIdProvider.AcquireId();
                            GenericAttributeAccessor.AttributeSet<ICompileUnitData>(compileUnit.CoreObject).RefID = refId;
                        }

                        // A RefID that is already mapped leaves addedToRefIds false, so succeeded
                        // stays false and the finally block undoes the earlier steps.
                        if (!m_RefIdToCompileUnit.ContainsKey(refId))
                        {
                            if (replace)
                            {
                                m_RefIdToCompileUnit.Remove(replacedRefId);
                            }
                            m_RefIdToCompileUnit.Add(refId, compileUnit);
                            addedToRefIds = true;
                        }

                        if (addedToRefIds)
                        {
                            // When the insert comes from a notification, the linked core
                            // collection already holds the object, so only the in-memory lookups
                            // change.
                            if (!byNotification)
                            {
                                if (replace)
                                {
                                    // In replace mode the new core object takes the slot before
                                    // the replaced core object is deleted.
                                    linkedCompileUnits[position] = compileUnit.CoreObject;
                                    if (replacedCoreObject != null)
                                    {
                                        replacedCoreObject.Delete();
                                    }
                                }
                                else
                                {
                                    linkedCompileUnits.Insert(position, compileUnit.CoreObject);
                                }
                                changedCoreCollection = true;
                            }
                            succeeded = true;
                        }
                    }
                }
                finally
                {
                    if (!succeeded)
                    {
                        // The position list is restored by removing the inserted unit and, for a
                        // replace, putting the previous unit back at the same position.
                        if (addedToIndex)
                        {
                            m_CompileUnitByIndex.RemoveAt(position);
                            if (replace)
                            {
                                m_CompileUnitByIndex.Insert(position, replacedUnit);
                            }
                        }

                        if (addedToRefIds)
                        {
                            // A RefID acquired during this call also has its ident locations
                            // removed before the id is dropped from the map.
                            if (refIdAcquired && refId != 0)
                            {
                                ((IIdentManager)((IIECPLObject)m_Parent).IdentManager).DeleteLocations(refId);
                            }
                            m_RefIdToCompileUnit.Remove(refId);
                        }

                        if (addedToObjectIds)
                        {
                            m_ObjectIdToCompileUnit.Remove(compileUnit.CoreObject.Id);
                            if (replace)
                            {
                                m_ObjectIdToCompileUnit.Add(replacedObjectId, replacedUnit);
                            }
                        }

                        if (attached)
                        {
                            compileUnit.DetachFromBlock();
                        }

                        // The core collection change is reverted last, putting back the replaced
                        // core object in replace mode.
                        if (changedCoreCollection)
                        {
                            ((IList)linkedCompileUnits).RemoveAt(position);
                            if (replace)
                            {
                                linkedCompileUnits.Insert(position, replacedCoreObject);
                            }
                        }
                    }
                }

                // After a successful direct insert, the parent's load-relevant timestamp is set,
                // and the value it now reports is stored, so CheckConsistency does not see this
                // collection's own change as foreign.
                if (!byNotification && succeeded)
                {
                    ((IIECPLObject)m_Parent).TimeStamps.Set(TimestampType.LoadRelevant, default(DateTime));
                    m_LastLoadRelevantChange = ((IIECPLObject)m_Parent).TimeStamps.LoadRelevantModified;
                }
            }

            return succeeded;
        }

        /// <summary>
        /// Removes one or more units. With delete set, their core objects and ident locations are
        /// deleted too; without it, the core objects are only unlinked. Failures inside the main
        /// block are undone and the exception propagates, so a call that returns normally returns
        /// true, unless the input was empty.
        /// </summary>
        private bool RemoveImplementation(IEnumerable<ICompileUnit> compileUnits, bool delete, bool byNotification)
        {
            if (!compileUnits.Any())
            {
                return false;
            }

            // Every element is type-checked before anything is changed, so a mixed array changes
            // nothing.
            foreach (ICompileUnit unit in compileUnits)
            {
                if (!(unit is CompileUnit))
                {
                    throw new ArgumentException("Not all Parameters are an BL implementation.", "compileUnits");
                }
            }

            if (m_Disposed)
            {
                throw new ObjectDisposedException("CompileUnitCollection");
            }

            // The snapshot is taken before anything is removed: Index is each unit's old position,
            // used to put core objects back on rollback, and RefId is read from the stored
            // attributes.
            var entries = compileUnits.Select(compileUnit => new
            {
                Index = Siemens.Welrator.PlcLanguages.Utilities.EnumerableExtensions.IndexOf<ICompileUnit>(m_CompileUnitByIndex, compileUnit),
                RefId = compileUnit.CoreObject.GetAttributeSet<ICompileUnitData>().RefID,
                Value = (CompileUnit)compileUnit,
                CoreObj = compileUnit.CoreObject
            }).ToList();

            // progress flags, used to undo the partial work on failure
            bool succeeded = false;
            bool removedFromIndex = false;
            // A full copy of the position list; rollback swaps it back in, which is simpler than
            // re-inserting each unit.
            var previousUnits = new List<CompileUnit>(m_CompileUnitByIndex);
            bool removedFromRefIds = false;
            bool removedFromObjectIds = false;
            bool removedFromCoreCollection = false;
            bool detached = false;

            using (ICoreObjectCollection linkedCompileUnits = GetLinkedCompileUnits())
            {
                try
                {
                    m_CanRefresh = false;

                    if (delete)
                    {
                        foreach (var entry in entries)
                        {
                            // Marking units as deleting first means that Builder's Instance getter
                            // will build a new instance for these core objects instead of handing
                            // out a unit that is being deleted.
                            entry.Value.IsDeleting = true;
                        }
                    }

                    foreach (var entry in entries)
                    {
                        m_CompileUnitByIndex.Remove(entry.Value);
                    }
                    removedFromIndex = true;

                    foreach (var entry in entries)
                    {
                        m_ObjectIdToCompileUnit.Remove(entry.CoreObj.Id);
                    }
                    removedFromObjectIds = true;

                    foreach (var entry in entries)
                    {
                        m_RefIdToCompileUnit.Remove(entry.RefId);
                    }
                    removedFromRefIds = true;

                    // Only a plain removal unlinks the core objects. A delete removes them by
                    // deleting the objects, and a notification-driven removal finds them already
                    // unlinked.
                    if (!byNotification && !delete)
                    {
                        object[] coreObjects = compileUnits.Select(unit => unit.CoreObject).ToArray();
                        linkedCompileUnits.RemoveRange(coreObjects);
                        removedFromCoreCollection = true;
                    }

                    foreach (var entry in entries)
                    {
                        entry.Value.DetachFromBlock();
                    }
                    detached = true;

                    if (delete)
                    {
                        var identManager = (IIdentManager)((IIECPLObject)m_Parent).IdentManager;
                        // The idents stay loaded for the whole loop, so each DeleteLocations call
                        // works on the same loaded data.
                        using (IdentManagerStaticHelper.LoadIdents((IBaseIdentManager)identManager))
                        {
                            foreach (var entry in entries)
                            {
                                identManager.DeleteLocations(entry.RefId);
                                // Core objects deleted already, for example by the operation that
                                // caused the notification, are not deleted a second time.
                                if (!entry.CoreObj.IsDeleted)
                                {
                                    entry.CoreObj.Delete();
                                }
                                entry.Value.IsDeleting = false;
                                entry.Value.IsDeleted = true;
                                // Deleted units leave the instance cache, so a later lookup of
                                // this ObjectId builds a placeholder or a new instance rather than
                                // returning a dead one.
                                m_Instances.Remove(entry.CoreObj.Id);
                            }
                        }
                    }

                    succeeded = true;
                }
                finally
                {
                    if (!succeeded)
                    {
                        if (removedFromIndex)
                        {
                            // Swapping back the saved copy restores the order in one step, even if
                            // only some units had been removed from the list.
                            m_CompileUnitByIndex = previousUnits;
                        }

                        if (delete)
                        {
                            foreach (var entry in entries)
                            {
                                entry.Value.IsDeleting = false;
                                entry.Value.IsDeleted = false;
                            }
                        }

                        if (removedFromRefIds)
                        {
                            foreach (var entry in entries)
                            {
                                m_RefIdToCompileUnit.Add(entry.RefId, entry.Value);
                            }
                        }

                        if (removedFromObjectIds)
                        {
                            foreach (var entry in entries)
                            {
                                m_ObjectIdToCompileUnit.Add(entry.CoreObj.Id, entry.Value);
                            }
                        }

                        if (removedFromCoreCollection)
                        {
                            // Core objects go back at their old positions in snapshot order; for
                            // example, units taken from positions 1 and 3 are put back at 1 and
                            // then 3.
                            foreach (var entry in entries)
                            {
                                ((IList)linkedCompileUnits).Insert(entry.Index, entry.CoreObj);
                            }
                        }

                        if (detached)
                        {
                            foreach (var entry in entries)
                            {
                                entry.Value.AttachToBlock(this, ProtectionProvider);
                            }
                        }
                    }
                    // Refresh is allowed again whether the removal succeeded or not.
                    m_CanRefresh = true;
                }
            }

            // A notification-driven removal returns without touching the timestamp, because
            // Refresh records that itself.
            if (byNotification)
            {
                return true;
            }

            ((IIECPLObject)m_Parent).TimeStamps.Set(TimestampType.LoadRelevant, default(DateTime));
            m_LastLoadRelevantChange = ((IIECPLObject)m_Parent).TimeStamps.LoadRelevantModified;
            return true;
        }

        private bool IsFromSameBlock(CompileUnit insertCompileUnit)
        {
            // A unit that has no parent yet, such as a freshly built one, counts as belonging to
            // this block.
            return insertCompileUnit.Parent == null
                || ((IBusinessLogicObject)insertCompileUnit.Parent).CoreObject.Id == m_CoreObject.Id;
        }

        private static bool ExistsDublicate(int position, ICoreObject coreObject, ICoreObjectCollection linkedCompileUnits)
        {
            // A core object found at a different index is a duplicate. Example: an object linked
            // at position 2 is not a duplicate when placed at 2, as in a replace, but it is when
            // inserted at 0.
            int index = linkedCompileUnits.IndexOf(coreObject);
            return index >= 0 && index != position;
        }

        private ICompileUnitBuilder GetBuilderForCoreObject(ICoreObject coreObject)
        {
            return Builder.FromCoreObject(m_Parent, ProtectionProvider, this, m_IsOnlineCollection, coreObject);
        }

        private ICompileUnitBuilder GetBuilderForNewCompileUnit()
        {
            return Builder.ForNewCompileUnit(m_Parent, ProtectionProvider, this, m_IsOnlineCollection);
        }

        private static int[] GetCompileUnitRefIds(ICoreObjectCollection linkedCompileUnits)
        {
            // Reads the RefID of each linked core object in link order; the ICompileUnitData set
            // was requested in the load parameters.
            return linkedCompileUnits
                .Cast<ICoreObject>()
                .Select(coreObject => coreObject.GetAttributeSet<ICompileUnitData>().RefID)
                .ToArray();
        }

        #endregion

        #region INotificationServiceCompileUnits Members

        /// <summary>
        /// Subscribes to changes of one linked unit chosen by net id and returns the broker's
        /// subscription id. After Dispose it returns 0; an unknown net id throws through
        /// GetCompileUnit.
        /// </summary>
        public int SubscribeForCompileUnit(NotificationType notificationType, CompileUnitChangeTypes changesOfInterest, int netId, CompileUnitNotificationHandler notificationHandler)
        {
            if (m_NotificationBroker == null)
            {
                return 0;
            }

            ICoreObject coreObject = GetCompileUnit(netId).CoreObject;
            CompileUnitNotificationConverter converter = CompileUnitNotificationConverter.Create(m_AttributeSetConverter, changesOfInterest, notificationHandler);
            return m_NotificationBroker.Subscribe(notificationType, coreObject, converter, false).Id;
        }

        /// <summary>
        /// Same as the net-id overload, but it takes the core object directly and so also works for
        /// units that are not linked at position lookup level.
        /// </summary>
        internal int SubscribeForCompileUnit(NotificationType notificationType, CompileUnitChangeTypes changesOfInterest, ICoreObject compileUnitCoreObject, CompileUnitNotificationHandler notificationHandler)
        {
            if (m_NotificationBroker == null)
            {
                return 0;
            }

            CompileUnitNotificationConverter converter = CompileUnitNotificationConverter.Create(m_AttributeSetConverter, changesOfInterest, notificationHandler);
            return m_NotificationBroker.Subscribe(notificationType, compileUnitCoreObject, converter, false).Id;
        }

        /// <summary>
        /// Observes the parent block's Sources links, so unit additions, unit removals and the
        /// requested attribute changes of every linked unit reach one handler.
        /// </summary>
        public int SubscribeForCompileUnitsOfBlock(NotificationType notificationType, CompileUnitChangeTypes changesOfInterest, CompileUnitNotificationHandler notificationHandler)
        {
            if (m_AttributeSetConverter == null)
            {
                return 0;
            }

            CollectionChangeNotificationConverter converter = CollectionChangeNotificationConverter.Create(m_AttributeSetConverter, changesOfInterest, notificationHandler);
            return m_NotificationBroker.Subscribe(notificationType, ((IBusinessLogicObject)Parent).CoreObject, converter, false).Id;
        }

        public void UnsubscribeNotification(int notificationId)
        {
            // Returns quietly after Dispose, so cleanup code can unsubscribe without checking the
            // collection's state.
            if (m_Disposed || m_NotificationBroker == null)
            {
                return;
            }
            m_NotificationBroker.Unsubscribe(notificationId);
        }

        #endregion

        #region Notification Handler

        private void OnUnitCollectionChanged(NotificationType notificationType, List<ICoreObject> addedCompileUnits, List<ICoreObject> removedCompileUnits)
        {
            // Empty batches, or batches arriving while eventing is off, are ignored; any real link
            // change triggers a full Refresh rather than an incremental update.
            if (!m_IsEventingActive || removedCompileUnits.Count == 0 && addedCompileUnits.Count == 0)
            {
                return;
            }

            using (ICoreObjectCollection linkedCompileUnits = GetLinkedCompileUnits())
            {
                Refresh(linkedCompileUnits);
            }
        }

        #endregion

        #region ProtectionProxy

        /// <summary>
        /// Forwards the block's protection state to the units and gives them one SessionChanged
        /// event, which the collection raises through SyncProtection.
        /// </summary>
        private sealed class ProtectionProxy : IProtectionStateProvider
        {
            private readonly IProtectionState m_ProtectionState;

            /// <summary>
            /// The event is backed by a private delegate, because the interface event is
            /// implemented explicitly and only SyncProtection raises it.
            /// </summary>
            private event Action m_SessionChanged;

            public ProtectionProxy(IProtectionState outerProtectionState)
            {
                m_ProtectionState = outerProtectionState;
            }

            bool IProtectionStateProvider.IsUnlocked
            {
                get
                {
                    return m_ProtectionState.IsUnlocked;
                }
            }

            ProtectionMode IProtectionStateProvider.Protection
            {
                get
                {
                    return m_ProtectionState.Protection;
                }
            }

            string IProtectionStateProvider.Password
            {
                get
                {
                    return m_ProtectionState.Password;
                }
            }

            IBlockCryptSession IProtectionStateProvider.Session
            {
                get
                {
                    return m_ProtectionState.Session;
                }
            }

            event Action IProtectionStateProvider.SessionChanged
            {
                add
                {
                    m_SessionChanged += value;
                }
                remove
                {
                    m_SessionChanged -= value;
                }
            }

            public void SyncProtection()
            {
                // The handler is copied to a local first, so a subscriber removed during the call
                // cannot null it between the check and the invocation.
                var handler = m_SessionChanged;
                if (handler != null)
                {
                    handler();
                }
            }
        }

        #endregion

        #region CompileUnitChange

        /// <summary>
        /// One entry per unit in a change bucket; its flags grow as further changes to the same
        /// unit arrive.
        /// </summary>
        internal class CompileUnitChange : ICompileUnitChange
        {
            #region Members

            private readonly ICompileUnit m_ChangedObject;
            private CompileUnitChangeTypes m_ChangeTypes;

            #endregion

            #region Construction


            public CompileUnitChange(ICompileUnit changedObject, CompileUnitChangeTypes changeTypes)
            {
                m_ChangedObject = changedObject;
                m_ChangeTypes = changeTypes;
            }
            #endregion

            #region ICompileUnitChange Members

            public CompileUnitChangeTypes CompileUnitChangeTypes
            {
                get
                {
                    return m_ChangeTypes;
                }
            }

            public ICompileUnit ChangedCompileUnit
            {
                get
                {
                    return m_ChangedObject;
                }
            }
            #endregion

            public void AddChangeType(CompileUnitChangeTypes changeType)
            {
                // Flags accumulate by bitwise OR; for example, TitleChanged added to DataChanged
                // leaves both set.
                m_ChangeTypes = m_ChangeTypes | changeType;
            }
        }
        #endregion

        #region CompileUnitChanges

        /// <summary>
        /// Collects the changes of one notification round. Raw object-store changes go to the
        /// converter, which calls back into the AddCompileUnit methods; the result is a per-unit
        /// flag set, a per-unit attribute list and one union of all flags.
        /// </summary>
        internal class CompileUnitChanges : ICompileUnitChanges, IChangeBucket
        {
            #region Members

            private readonly PEDictionary<ICompileUnit, CompileUnitChange> m_Object2Changes;
            private readonly PEDictionary<ICompileUnit, List<IObjectAttributeChange>> m_Object2Attributes;
            private readonly CompileUnitBaseConverter m_Converter;
            private readonly NotificationType m_NotificationType;
            /// <summary>
            /// Union of all flags seen in this round; the base converter calls the handler only if
            /// it is not Nothing.
            /// </summary>
            private CompileUnitChangeTypes m_CumulatedChanges;

            #endregion

            #region Properties

            public CompileUnitChangeTypes CumulatedChanges
            {
                get
                {
                    return m_CumulatedChanges;
                }
            }

            #endregion

            #region Methods

            public CompileUnitChanges(CompileUnitBaseConverter converter, NotificationType notificationType)
            {
                m_Object2Changes = new PEDictionary<ICompileUnit, CompileUnitChange>();
                m_Object2Attributes = new PEDictionary<ICompileUnit, List<IObjectAttributeChange>>();
                m_Converter = converter;
                m_NotificationType = notificationType;
            }

            #endregion

            #region ICompileUnitChanges Members

            public IEnumerable<ICompileUnitChange> GetChangedCompileUnits()
            {
                // Returns the live dictionary values, one entry per unit that changed in this
                // round.
                return m_Object2Changes.Values;
            }

            public IEnumerable<IObjectAttributeChange> GetChangedAttributes(ICompileUnit compileUnit)
            {
                // Units that were only created or deleted have no attribute entries, so null comes
                // back for them rather than an empty list.
                if (! m_Object2Attributes.ContainsKey(compileUnit))
                {
                    return null;
                }

                return m_Object2Attributes[compileUnit];
            }

            public NotificationType NotificationType
            {
                get
                {
                    return m_NotificationType;
                }
            }
            #endregion

            public void Add(ICoreObject changedObject, ISafeAttributeChange attributeChange)
            {
                // The bucket does not interpret raw changes; the converter decides whether a
                // change concerns a unit and calls back into this bucket.
                m_Converter.ProcessPropertyChange(this, changedObject, attributeChange);
            }

            public void Add(ICoreObject changedObject, ILinkChange linkChange)
            {
                m_Converter.ProcessLinkChange(this, changedObject, linkChange);
            }

            public void AddCreation(ICoreObject createdObject)
            {
                m_Converter.ProcessCreation(this, createdObject);
            }

            public void AddDeletion(ICoreObject deletedObject)
            {
                m_Converter.ProcessDeletion(this, deletedObject);
            }

            /// <summary>
            /// Merges the change into the unit's existing entry, or creates one, appends the
            /// attribute change and widens the cumulated flags. The new entry object is only stored
            /// when the unit had no entry yet.
            /// </summary>
            public void AddCompileUnitPropertyChange(ICompileUnit compileUnit, CompileUnitAttributeChange attributeChange)
            {
                var changeObj = new CompileUnitChange(compileUnit, attributeChange.ChangeType);

                if (m_Object2Changes.ContainsKey(compileUnit))
                {
                    m_Object2Changes[compileUnit].AddChangeType(attributeChange.ChangeType);
                }
                else
                {
                    m_Object2Changes.Add(compileUnit, changeObj);
                }

                if (m_Object2Attributes.ContainsKey(compileUnit))
                {
                    m_Object2Attributes[compileUnit].Add(attributeChange);
                }
                else
                {
                    m_Object2Attributes.Add(compileUnit, new List<IObjectAttributeChange> { attributeChange });
                }

                m_CumulatedChanges = m_CumulatedChanges | attributeChange.ChangeType;
            }

            /// <summary>
            /// Link changes carry only a relation id, so the change type and the property name are
            /// derived from it; an unmapped relation adds an entry with Nothing as its type.
            /// </summary>
            public void AddCompileUnitLinkChange(ICompileUnit compileUnit, int relationId)
            {
                var changeType = m_Converter.AttributeSetConverter.ConvertToChangeType(relationId);
                var propertyName = m_Converter.AttributeSetConverter.ConvertToPropertyName(relationId);
                var attributeChange = new CompileUnitAttributeChange(changeType, propertyName);

                var changeObj = new CompileUnitChange(compileUnit, attributeChange.ChangeType);

                if (m_Object2Changes.ContainsKey(compileUnit))
                {
                    m_Object2Changes[compileUnit].AddChangeType(attributeChange.ChangeType);
                }
                else
                {
                    m_Object2Changes.Add(compileUnit, changeObj);
                }

                if (m_Object2Attributes.ContainsKey(compileUnit))
                {
                    m_Object2Attributes[compileUnit].Add(attributeChange);
                }
                else
                {
                    m_Object2Attributes.Add(compileUnit, new List<IObjectAttributeChange> { attributeChange });
                }

                m_CumulatedChanges = m_CumulatedChanges | changeType;
            }

            /// <summary>
            /// Creation and deletion only set the SubunitAdded or SubunitRemoved flag; no attribute
            /// change is recorded for them.
            /// </summary>
            public void AddCompileUnitCreation(ICompileUnit createdCompileUnit)
            {
                if (m_Object2Changes.ContainsKey(createdCompileUnit))
                {
                    m_Object2Changes[createdCompileUnit].AddChangeType(CompileUnitChangeTypes.SubunitAdded);
                }
                else
                {
                    CompileUnitChange changeObj = new CompileUnitChange(createdCompileUnit, CompileUnitChangeTypes.SubunitAdded);
                    m_Object2Changes.Add(changeObj.ChangedCompileUnit, changeObj);
                }

                m_CumulatedChanges = m_CumulatedChanges | CompileUnitChangeTypes.SubunitAdded;
            }

            public void AddCompileUnitDeletion(ICompileUnit deletedCompileUnit)
            {
                if (m_Object2Changes.ContainsKey(deletedCompileUnit))
                {
                    m_Object2Changes[deletedCompileUnit].AddChangeType(CompileUnitChangeTypes.SubunitRemoved);
                }
                else
                {
                    CompileUnitChange changeObj = new CompileUnitChange(deletedCompileUnit, CompileUnitChangeTypes.SubunitRemoved);
                    m_Object2Changes.Add(changeObj.ChangedCompileUnit, changeObj);
                }

                m_CumulatedChanges = m_CumulatedChanges | CompileUnitChangeTypes.SubunitRemoved;
            }
        }
        #endregion

        #region CompileUnitAttributeChange

        /// <summary>
        /// One changed property of a unit, under its translated name. Only changes built from an
        /// attribute notification keep the raw change, so they are the only ones that can report an
        /// old value.
        /// </summary>
        internal class CompileUnitAttributeChange : IObjectAttributeChange
        {
            #region Members

            private readonly CompileUnitChangeTypes m_ChangeType;
            private readonly ISafeAttributeChange m_AttributeChange;
            private readonly string m_AttributeName;

            #endregion

            #region Properties

            public CompileUnitChangeTypes ChangeType
            {
                get
                {
                    return m_ChangeType;
                }
            }
            #endregion

            #region Construction

            public CompileUnitAttributeChange(
                CompileUnitChangeTypes changeType,
                string attributeName)
            {
                m_ChangeType = changeType;
                m_AttributeName = attributeName;
            }

            public CompileUnitAttributeChange(
                CompileUnitChangeTypes changeType,
                string attributeName,
                ISafeAttributeChange attributeChange)
            {
                m_ChangeType = changeType;
                m_AttributeName = attributeName;
                m_AttributeChange = attributeChange;
            }
            #endregion

            #region IObjectAttributeChange Members

            /// <summary>
            /// Returns the value, which was stored before the Notification was issued.
            /// </summary>
            /// <returns>The old value, or <c>null</c> when no value could be determined.</returns>
            /// <exception cref="System.InvalidOperationException">This method may be only called in the scope of the registered notification handler.</exception>
            public object GetOldValue()
            {
                // Changes derived from link or text notifications have no raw change, so their old
                // value is reported as null.
                if(m_AttributeChange == null)
                {
                    return null;
                }

                // The raw change decides whether the old value can still be read; otherwise this
                // throws.
                if (m_AttributeChange.IsOldValueEvtalinble)
                {
                    return m_AttributeChange.GetOldValue();
                }

                throw new InvalidOperationException("This method is only allowed to be called inside the scope of the registered notification handler.");
            }

            public string AttributeName
            {
                get
                {
                    return m_AttributeName;
                }
            }
            #endregion
        }
        #endregion

        #region CompileUnitAttributeSetConverter

        /// <summary>
        /// Translates between the object store's attribute-set ids, property names and relation
        /// ids, and the CompileUnitChangeTypes flags and public property names. It also lets
        /// converters find units by core object id.
        /// </summary>
        internal class CompileUnitAttributeSetConverter
        {
            #region Fields and Constants
            private readonly CompileUnitCollection m_CompileUnitCollection;

            // types
            private readonly int m_ICoreAttributesTypeId;
            /// <summary>
            /// Attribute-set ids are resolved from the meta info once, in the constructor, and
            /// compared against incoming notifications.
            /// </summary>
            private readonly int m_ICompileUnitDataTypeId;
            private readonly int m_ICompileUnitCommentDataTypeId;

            // relations relevant for notifications
            private readonly int m_CoreAttributesId;
            /// <summary>
            /// Relations whose link changes count as property changes: unit comment, element
            /// comments and the core comment relation, which maps to TitleChanged.
            /// </summary>
            private readonly PEDictionary<int, CompileUnitChangeTypes> m_RelationsAsProperties;
            #endregion

            #region Properties

            public PEDictionary<int, CompileUnitChangeTypes> RelationsAsProperties
            {
                get
                {
                    return m_RelationsAsProperties;
                }
            }

            /// <summary>
            /// To be used by the notification Brokers in ObjectFramework.
            /// </summary>
            public List<IObjectTypeInfo> PrimaryObjectTypes
            {
                get
                {
                    return null; // No primary object types involved,
                }
            }

            public int CoreAttributesRelationId
            {
                get
                {
                    return m_CoreAttributesId;
                }
            }
            #endregion

            #region Construction

            public CompileUnitAttributeSetConverter(CompileUnitCollection compileUnitCollection, IMetaInfo metaInfo)
            {
                m_CompileUnitCollection = compileUnitCollection;

                // types
                m_ICoreAttributesTypeId = (int)metaInfo.GetAttributeSet(typeof(ICoreAttributes).FullName).Id;
                m_ICompileUnitDataTypeId = (int)metaInfo.GetAttributeSet(typeof(ICompileUnitData).FullName).Id;
                m_ICompileUnitCommentDataTypeId = (int)metaInfo.GetAttributeSet(typeof(ICompileUnitCommentData).FullName).Id;

                // relations
                m_CoreAttributesId = (int)metaInfo.GetRelation("Siemens.Automation.ObjectFrame.CoreObject.Comment").Id;

                // The dictionary is filled completely before it is assigned to the readonly field.
                var relationsAsProperties = new PEDictionary<int, CompileUnitChangeTypes>();
                relationsAsProperties.Add(CompileUnitData.CompileUnitComment.Id,    CompileUnitChangeTypes.UnitCommentChanged);
                relationsAsProperties.Add(CompileUnitData.ElementComments.Id,       CompileUnitChangeTypes.ElementCommentChanged);
                relationsAsProperties.Add(m_CoreAttributesId,                       CompileUnitChangeTypes.TitleChanged);

                m_RelationsAsProperties = relationsAsProperties;
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Maps an attribute-set id and a property name to a flag. A known set with an unlisted
            /// property, such as an ICompileUnitData property other than the three named, gives
            /// Nothing; id 0 gives AnonymousProperty regardless of the name.
            /// </summary>
            public CompileUnitChangeTypes ConvertToChangeType(int attributeSetTypeId, string propertyName)
            {
                if (attributeSetTypeId == m_ICompileUnitCommentDataTypeId)
                {
                    if (propertyName == "Comment") return CompileUnitChangeTypes.UnitCommentChanged;
                }
                else if (attributeSetTypeId == m_ICompileUnitDataTypeId)
                {
                    switch (propertyName)
                    {
                        case "AdditionalData": return CompileUnitChangeTypes.AdditionalDataChanged;
                        case "Data": return CompileUnitChangeTypes.DataChanged;
                        case "ProgrammingLanguage": return CompileUnitChangeTypes.ProgrammingLanguageChanged;
                    }
                }
                else if (attributeSetTypeId == m_ICoreAttributesTypeId)
                {
                    if (propertyName == "Comment") return CompileUnitChangeTypes.TitleChanged;
                }
                else if (attributeSetTypeId == 0) // 0: No additional attributeset type id was passed 
                {
                    // Id 0 is the key that ConvertToProperties uses for anonymous subscriptions,
                    // so such notifications are reported as AnonymousProperty.
                    return CompileUnitChangeTypes.AnonymousProperty;
                }
                return CompileUnitChangeTypes.Nothing;
            }

            /// <summary>
            /// Relation ids are compared against the unit comment, core comment and element comment
            /// relations; any other relation gives Nothing.
            /// </summary>
            public CompileUnitChangeTypes ConvertToChangeType(int relationId)
            {
                if (relationId == CompileUnitData.CompileUnitComment.Id)
                {
                    return CompileUnitChangeTypes.UnitCommentChanged;
                }
                if (relationId == CoreAttributesRelationId)
                {
                    return CompileUnitChangeTypes.TitleChanged;
                }
                if (relationId == CompileUnitData.ElementComments.Id)
                {
                    return CompileUnitChangeTypes.ElementCommentChanged;
                }
                return CompileUnitChangeTypes.Nothing;
            }

            /// <summary>
            /// Builds the property filter for a subscription from the requested flags. Example:
            /// DataChanged together with TitleChanged gives the compile-unit-data set id mapped to
            /// ["Data"] and the core attributes id mapped to ["Comment"]. Flags without a property
            /// here, such as SubunitAdded, add nothing.
            /// </summary>
            public IDictionary<int, IList<string>> ConvertToProperties(CompileUnitChangeTypes changesOfInterest)
            {
                var properties = new PEDictionary<int, IList<string>>();

                int typeId = m_ICompileUnitDataTypeId;
                if ((changesOfInterest & CompileUnitChangeTypes.AdditionalDataChanged) != 0)
                {
                    if (! properties.ContainsKey(typeId))
                    {
                        properties.Add(typeId, new List<string>());
                    }
                    properties[typeId].Add("AdditionalData");
                }
                if ((changesOfInterest & CompileUnitChangeTypes.DataChanged) != 0)
                {
                    if (! properties.ContainsKey(typeId))
                    {
                        properties.Add(typeId, new List<string>());
                    }
                    properties[typeId].Add("Data");
                }
                if ((changesOfInterest & CompileUnitChangeTypes.ProgrammingLanguageChanged) != 0)
                {
                    if (! properties.ContainsKey(typeId))
                    {
                        properties.Add(typeId, new List<string>());
                    }
                    properties[typeId].Add("ProgrammingLanguage");
                }

                typeId = m_ICoreAttributesTypeId;
                if ((changesOfInterest & CompileUnitChangeTypes.TitleChanged) != 0)
                {
                    if (! properties.ContainsKey(typeId))
                    {
                        properties.Add(typeId, new List<string>());
                    }
                    properties[m_ICoreAttributesTypeId].Add("Comment");
                }

                // An anonymous request adds key 0 with one empty name, matching the id-0 branch of
                // ConvertToChangeType.
                if((int)(changesOfInterest & CompileUnitChangeTypes.AnonymousProperty) != (int)CompileUnitChangeTypes.Nothing)
                {
                    // Since we do not declare any attribute type and name here, 
                    // converting a notification result in following value
                    properties.Add(0, new List<string> { string.Empty });
                }
                return properties; 
            }

            /// <summary>
            /// Gives the public name of a changed property: ProgrammingLanguage becomes Language
            /// and the core attributes' Comment becomes Title. Unmatched combinations give an empty
            /// string.
            /// </summary>
            public string ConvertToPropertyName(int attributeSetTypeId, string propertyName)
            {
                if (attributeSetTypeId == m_ICompileUnitCommentDataTypeId)
                {
                    if (propertyName == "Comment") return propertyName;
                }
                else if(attributeSetTypeId == m_ICompileUnitDataTypeId)
                {
                    switch(propertyName)
                    {
                        case "ProgrammingLanguage": return "Language";
                        case "AdditionalData": return propertyName;
                        case "Data": return propertyName;
                    }
                }
                else if (attributeSetTypeId == m_ICoreAttributesTypeId)
                {
                    if (propertyName == "Comment") return "Title";
                }
                return string.Empty;
            }

            /// <summary>
            /// Names for relation-based changes, kept in step with ConvertToChangeType(int); an
            /// unknown relation gives an empty string.
            /// </summary>
            public string ConvertToPropertyName(int relationId)
            {
                if (relationId == CompileUnitData.CompileUnitComment.Id)
                {
                    return "Comment";
                }
                if (relationId == CoreAttributesRelationId)
                {
                    return "Title";
                }
                if (relationId == CompileUnitData.ElementComments.Id)
                {
                    return "ElementComment";
                }
                return string.Empty;
            }
            #endregion

            #region Internal Methods

            public ICompileUnit GetCompileUnitFromCoreObjectId(ObjectId id)
            {
                // Forwards to the collection, so converters get the same cached instances and
                // placeholders as the collection's own lookup.
                return m_CompileUnitCollection.GetCompileUnitFromCoreObjectId(id);
            }
            #endregion
        }
        #endregion

        #region  CompileUnitNotificationConverter hierarchy

        /// <summary>
        /// Base for converters that fill a CompileUnitChanges bucket. Subclasses decide which raw
        /// changes count; the base creates the bucket at the start of each round and passes it to
        /// the handler at the end.
        /// </summary>
        internal abstract class CompileUnitBaseConverter : NotificationConverter
        {
            #region Fields and Constants
            private readonly CompileUnitNotificationHandler m_NotificationHandler;
            private readonly CompileUnitAttributeSetConverter m_AttributeSetConverter;
            #endregion

            #region Properties
            public CompileUnitAttributeSetConverter AttributeSetConverter
            {
                get
                {
                    return m_AttributeSetConverter;
                }
            }
            #endregion

            #region Construction
            protected CompileUnitBaseConverter(
                bool notifyCreation,
                bool notifyDeletion,
                IDictionary<int, RelationDescriptor> relationDescriptors,
                IDictionary<int, IList<string>> subscriptionProperties,
                CompileUnitAttributeSetConverter attributeSetConverter,
                CompileUnitNotificationHandler notificationHandler)
                : base(
                    notifyCreation,
                    notifyDeletion,
                    null,
                    relationDescriptors,
                    subscriptionProperties)
            {
                m_AttributeSetConverter = attributeSetConverter;
                m_NotificationHandler = notificationHandler;
            }
            #endregion

            #region Abstract Methods

            public abstract void ProcessLinkChange(CompileUnitChanges compileUnitChanges, ICoreObject changedObject, ILinkChange linkChange);

            public abstract void ProcessPropertyChange(CompileUnitChanges compileUnitChanges, ICoreObject changedObject, ISafeAttributeChange attributeChange);

            public abstract void ProcessCreation(CompileUnitChanges compileUnitChanges, ICoreObject createdObject);

            public abstract void ProcessDeletion(CompileUnitChanges compileUnitChanges, ICoreObject deletedObject);

            #endregion

            #region Base class overrides
            public override void InitChangeBucket(NotificationType notificationType)
            {
                // A new bucket per round, so changes from different rounds are never merged.
                ChangeBucket = new CompileUnitChanges(this, notificationType);
            }

            public override void Notify()
            {
                var bucket = ChangeBucket as CompileUnitChanges;

                // The bucket is detached before the handler runs, so the next round always starts
                // from InitChangeBucket.
                ChangeBucket = null;

                // Rounds in which no unit change was recognised do not reach the handler.
                if (bucket != null && bucket.CumulatedChanges != CompileUnitChangeTypes.Nothing)
                {
                    m_NotificationHandler(bucket.NotificationType, bucket.CumulatedChanges, bucket);
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles property changes on the text objects reached through one comment relation, and
        /// reports them against the unit that owns the text. The change type comes from the fixed
        /// relation id, not from the changed attribute.
        /// </summary>
        private class CoreTextConverter : CompileUnitBaseConverter
        {
            #region Fields and Constants
            private readonly int m_RelationId;
            #endregion
            #region Construction
            public CoreTextConverter(CompileUnitAttributeSetConverter attributeSetConverter, CompileUnitNotificationHandler notificationHandler, int relationId)
                : base(
                    false,
                    false,
                    new PEDictionary<int, RelationDescriptor>(),
                    AnyAttribute,
                    attributeSetConverter,
                    notificationHandler)
            {
                m_RelationId = relationId;
            }
            #endregion

            #region Overrides of CompileUnitBaseConverter
            public override void ProcessLinkChange(CompileUnitChanges compileUnitChanges, ICoreObject changedObject, ILinkChange linkChange)
            {
                // not applicable here, no link changes subscribed
            }

            public override void ProcessPropertyChange(CompileUnitChanges compileUnitChanges, ICoreObject changedObject, ISafeAttributeChange safeAttributeChange)
            {
                // Using ChangedObject we can find the parent - that is the CUData
                if (changedObject == null)
                {
                    // in certain cases (e.g. network-stripes) it seems that an empty changeObject gets passed: because of any-subscription(see LUBO-6367) this 
                    // tries to access this empty object. 
                    // Solution: check for emptyness of changeObejct before trying to get parent
                    return; 
                }
                // The changed object is the text object, so its parent is taken to find the
                // compile unit it belongs to.
                var compileUnitParent = changedObject.GetParent();
                var compileUnit = AttributeSetConverter.GetCompileUnitFromCoreObjectId(compileUnitParent.Id);
                
                // Parents that no unit can be found for are skipped.
                if (compileUnit == null || compileUnit == NullCompileUnit.Invalid)
                {
                    return;
                }
                
                // Every change seen by this converter gets the same type and name, for example
                // UnitCommentChanged with the name Comment for the unit comment relation.
                var changeType = AttributeSetConverter.ConvertToChangeType(m_RelationId);
                var propertyName = AttributeSetConverter.ConvertToPropertyName(m_RelationId);

                var attributeChange = new CompileUnitAttributeChange(changeType, propertyName);
                compileUnitChanges.AddCompileUnitPropertyChange(compileUnit, attributeChange);
            }

            public override void ProcessCreation(CompileUnitChanges compileUnitChanges, ICoreObject createdObject)
            {
                // not applicable here, no Creation_xx subscribed
            }

            public override void ProcessDeletion(CompileUnitChanges compileUnitChanges, ICoreObject deletedObject)
            {
                // not applicable here, no Deletion_xx subscribed
            }
            #endregion
        }

        /// <summary>
        /// Per-unit converter: it filters attribute changes by the requested flags and reports
        /// link, creation and deletion changes of the observed unit.
        /// </summary>
        private class CompileUnitNotificationConverter : CompileUnitBaseConverter
        {
            #region Fields and Constants
            private readonly CompileUnitChangeTypes m_ChangeTypes;
            #endregion

            #region Construction
            private CompileUnitNotificationConverter(
                bool notifyCreation,
                bool notifiyDeletion,
                IDictionary<int, RelationDescriptor> relationDescriptors,
                IDictionary<int, IList<string>> subscriptionProperties,
                CompileUnitAttributeSetConverter attributeSetConverter,
                CompileUnitNotificationHandler notificationHandler, CompileUnitChangeTypes changeTypes)
                : base(
                    notifyCreation, 
                    notifiyDeletion, 
                    relationDescriptors, 
                    subscriptionProperties, 
                    attributeSetConverter,
                    notificationHandler)
            {
                m_ChangeTypes = changeTypes;
            }
            #endregion

            #region Factory methods
            /// <summary>
            /// Builds the converter from the requested flags. Creation and deletion notices follow
            /// SubunitAdded and SubunitRemoved, and each comment flag adds a relation descriptor
            /// whose text changes are handled by a CoreTextConverter for that relation.
            /// </summary>
            public static CompileUnitNotificationConverter Create(
                CompileUnitAttributeSetConverter converter, 
                CompileUnitChangeTypes changeTypes,
                CompileUnitNotificationHandler notificationHandler)
            {
                if (converter == null)
                {
                    throw new ArgumentNullException("converter");
                }
                
                PEDictionary<int, RelationDescriptor> relationDescriptors = new PEDictionary<int, RelationDescriptor>();

                // The converter object is the same in both return paths; only the relation
                // descriptors differ, by which comment relations were requested.
                var notifyCreation = (changeTypes & CompileUnitChangeTypes.SubunitAdded) != 0;
                var notifyDeletion = (changeTypes & CompileUnitChangeTypes.SubunitRemoved) != 0;

                if ((changeTypes & CompileUnitChangeTypes.UnitCommentChanged) != 0)
                {
                    int relationId = CompileUnitData.CompileUnitComment.Id;
                    var relationDescriptor = new RelationDescriptor(relationId, false, true, true, false, new CoreTextConverter(converter, notificationHandler, relationId));
                    relationDescriptors.Add(relationDescriptor.ObservedRelation, relationDescriptor);
                }

                if ((changeTypes & CompileUnitChangeTypes.ElementCommentChanged) != 0)
                {
                    int relationId = CompileUnitData.ElementComments.Id;
                    var relationDescriptor = new RelationDescriptor(relationId, true, true, true, false, new CoreTextConverter(converter, notificationHandler,relationId));
                    relationDescriptors.Add(relationDescriptor.ObservedRelation, relationDescriptor);
                    return
                        new CompileUnitNotificationConverter(
                            notifyCreation,
                            notifyDeletion,
                            relationDescriptors,
                            converter.ConvertToProperties(changeTypes),
                            converter,
                            notificationHandler, changeTypes);
                }

                return
                    new CompileUnitNotificationConverter(
                        notifyCreation,
                        notifyDeletion,
                        relationDescriptors,
                        converter.ConvertToProperties(changeTypes),
                        converter,
                        notificationHandler, changeTypes);
            }
            #endregion

            #region INotificationConverter Members

            /// <summary>
            /// The change type and name come from the relation of the link change; link changes on
            /// objects that map to no unit are dropped.
            /// </summary>
            public override void ProcessLinkChange(CompileUnitChanges compileUnitChanges, ICoreObject changedObject, ILinkChange linkChange)
            {
                var compileUnit = AttributeSetConverter.GetCompileUnitFromCoreObjectId(changedObject.Id);
                
                if (compileUnit == null || compileUnit == NullCompileUnit.Invalid)
                {
                    return;
                }
                
                var changeType = AttributeSetConverter.ConvertToChangeType((int)linkChange.Relation.Id);
                var propertyName = AttributeSetConverter.ConvertToPropertyName((int)linkChange.Relation.Id);

                var attributeChange = new CompileUnitAttributeChange(changeType, propertyName);
                compileUnitChanges.AddCompileUnitPropertyChange(compileUnit, attributeChange);
            }

            /// <summary>
            /// Changes whose type is not among the requested flags are dropped before the unit
            /// lookup. For example, a Data change on a subscription for TitleChanged only is
            /// ignored.
            /// </summary>
            public override void ProcessPropertyChange(CompileUnitChanges compileUnitChanges, ICoreObject changedObject, ISafeAttributeChange attributeChange)
            {
                var attributeSetTypeId = attributeChange.AttributeSetInfo.Id;
                var propertyName = attributeChange.AttributeName;

                var changeType = AttributeSetConverter.ConvertToChangeType((int)attributeSetTypeId, propertyName);
                // A null changed object is also dropped here, after the type has been computed.
                if ((changeType & m_ChangeTypes) == CompileUnitChangeTypes.Nothing || changedObject == null)
                {
                    return;
                }

                var compileUnit = AttributeSetConverter.GetCompileUnitFromCoreObjectId(changedObject.Id);
                if (compileUnit == null || compileUnit == NullCompileUnit.Invalid)
                {
                    return;
                }

                // The raw change is kept, so the handler can still read the old value during the
                // notification.
                var translatedPropertyName = AttributeSetConverter.ConvertToPropertyName((int)attributeSetTypeId, propertyName);
                var attrChange = new CompileUnitAttributeChange(changeType, translatedPropertyName, attributeChange);

                compileUnitChanges.AddCompileUnitPropertyChange(compileUnit, attrChange);
            }

            /// <summary>
            /// Creation and deletion are reported only for objects that resolve to a unit or to a
            /// placeholder that carries its core object.
            /// </summary>
            public override void ProcessCreation(CompileUnitChanges compileUnitChanges, ICoreObject createdObject)
            {
                var compileUnit = AttributeSetConverter.GetCompileUnitFromCoreObjectId(createdObject.Id);
                if (compileUnit == null || compileUnit == NullCompileUnit.Invalid)
                {
                    return;
                }
                compileUnitChanges.AddCompileUnitCreation(compileUnit);
            }

            public override void ProcessDeletion(CompileUnitChanges compileUnitChanges, ICoreObject deletedObject)
            {
                var compileUnit = AttributeSetConverter.GetCompileUnitFromCoreObjectId(deletedObject.Id);
                if (compileUnit == null || compileUnit == NullCompileUnit.Invalid)
                {
                    return;
                }
                compileUnitChanges.AddCompileUnitDeletion(compileUnit);
            }


            #endregion
        }

        /// <summary>
        /// Block-level converter: it observes the parent's Sources relation and reports linked
        /// units as added or removed, while a nested per-unit converter handles changes of the
        /// units themselves.
        /// </summary>
        private class CollectionChangeNotificationConverter : CompileUnitBaseConverter
        {
            #region Construction
            private CollectionChangeNotificationConverter(
                IDictionary<int, RelationDescriptor> relationDescriptors,
                CompileUnitAttributeSetConverter attributeSetConverter,
                CompileUnitNotificationHandler notificationHandler)
                : base(
                    false,
                    false, 
                    relationDescriptors,
                    new PEDictionary<int, IList<string>>(),
                    attributeSetConverter,
                    notificationHandler)
            {
            }
            #endregion

            #region Factory methods
            /// <summary>
            /// The nested converter is built from the same flags and attached to the Sources
            /// relation descriptor, so attribute changes of linked units reach the same handler.
            /// </summary>
            public static CollectionChangeNotificationConverter Create(
               CompileUnitAttributeSetConverter converter,
               CompileUnitChangeTypes changeTypes,
               CompileUnitNotificationHandler notificationHandler)
            {
                PEDictionary<int, RelationDescriptor> relationDescriptors = new PEDictionary<int, RelationDescriptor>();

                var notifyCreation = (changeTypes & CompileUnitChangeTypes.SubunitAdded) != 0;
                var notifyDeletion = (changeTypes & CompileUnitChangeTypes.SubunitRemoved) != 0;

                var notificationConverter =
                    CompileUnitNotificationConverter.Create(
                        converter,
                        changeTypes,
                        notificationHandler);

                RelationDescriptor attributeObserver;
                var relationDescriptor = Siemens.Automation.DomainModel.Parent4SourceData.Sources;
                // The descriptor asks for link-added and link-removed notices according to
                // SubunitAdded and SubunitRemoved, with the same collection flags as
                // GetLinkedCompileUnits.
                attributeObserver = new RelationDescriptor(relationDescriptor.Id, true, notifyCreation, notifyDeletion, false, notificationConverter, null, GetLinkedObjectsFlags.AddToCollection | GetLinkedObjectsFlags.RemoveFromCollection);
                relationDescriptors.Add(
                    attributeObserver.ObservedRelation,
                    attributeObserver);

                return new CollectionChangeNotificationConverter(relationDescriptors, converter, notificationHandler);
            }

            #endregion

            #region Overrides of CompileUnitBaseConverter
            /// <summary>
            /// Only link changes the descriptor was set up for count; each one is reported against
            /// the unit at the link's destination.
            /// </summary>
            public override void ProcessLinkChange(CompileUnitChanges compileUnitChanges, ICoreObject changedObject, ILinkChange linkChange)
            {
                var relationDescriptor = RelationDescriptors[Siemens.Automation.DomainModel.Parent4SourceData.Sources.Id];
                var significantLinkChange = IsSignificantLinkChange(linkChange, relationDescriptor);
                
                if (! significantLinkChange)
                {
                    return; // not a change we are interested in
                }
                
                // The destination is resolved through the collection, so a unit that was just
                // unlinked is still found while it is cached.
                var compileUnit = AttributeSetConverter.GetCompileUnitFromCoreObjectId(linkChange.LinkDestination.Id);
                
                if (compileUnit == null)
                {
                    return;
                }

                // Both checks are independent, so a change flagged as both added and removed
                // records both flags.
                if(linkChange.IsAdded)
                {
                    compileUnitChanges.AddCompileUnitCreation(compileUnit);
                }
                if (linkChange.IsRemoved)
                {
                    compileUnitChanges.AddCompileUnitDeletion(compileUnit);
                }
            }

            private static bool IsSignificantLinkChange(ILinkChange linkChange, RelationDescriptor relationDescriptor)
            {
                // Because && binds tighter than ||, this reads as (added and wanted) or (removed
                // and wanted).
                return
                    relationDescriptor.NotifyLinkAdded && linkChange.IsAdded ||
                    relationDescriptor.NotifyLinkRemoved && linkChange.IsRemoved;
            }

            public override void ProcessPropertyChange(CompileUnitChanges compileUnitChanges, ICoreObject changedObject, ISafeAttributeChange attributeChange)
            {
                // not applicable here, no property changes subscribed
            }

            public override void ProcessCreation(CompileUnitChanges compileUnitChanges, ICoreObject createdObject)
            {
                // not applicable here, no Creation_xx subscribed
            }

            public override void ProcessDeletion(CompileUnitChanges compileUnitChanges, ICoreObject deletedObject)
            {
                // not applicable here, no Deletion_xx subscribed
            }
            #endregion
        }

        /// <summary>
        /// Minimal converter behind the collection's own refresh: it collects added and removed
        /// Sources targets for one round and passes both lists to a callback.
        /// </summary>
        private class LinkChangeNotificationConverter : NotificationConverter
        {
            #region Fields and Constants

            private readonly Action<NotificationType, List<ICoreObject>, List<ICoreObject>> m_NotificationHandler;
            private readonly int m_RelationId;
            #endregion

            #region Construction
            
            private LinkChangeNotificationConverter(
                IDictionary<int, RelationDescriptor> relationDescriptors,
                int relationId, 
                Action<NotificationType, List<ICoreObject>, List<ICoreObject>> notificationHandler)
                : base(
                    false, 
                    false, 
                    null, 
                    relationDescriptors,
                    new PEDictionary<int, IList<string>>())
            {
                m_RelationId = relationId;
                m_NotificationHandler = notificationHandler;
            }

            #endregion

            #region Factory methods
            
            public static LinkChangeNotificationConverter Create(
                int relationId,
                Action<NotificationType, List<ICoreObject>, List<ICoreObject>> notificationHandler)
            {
                PEDictionary<int, RelationDescriptor> relationDescriptors = new PEDictionary<int, RelationDescriptor>();

                // NullConverter is used for the linked objects, so only the link changes
                // themselves are collected.
                var attributeObserver = new RelationDescriptor(relationId, true, true, true, false,
                    NullConverter.Instance, null, GetLinkedObjectsFlags.AddToCollection | GetLinkedObjectsFlags.RemoveFromCollection);
                relationDescriptors.Add(
                    attributeObserver.ObservedRelation,
                    attributeObserver);

                return new LinkChangeNotificationConverter(relationDescriptors, relationId, notificationHandler);
            }

            #endregion

            #region Overrides of NotificationConverter
            public override void InitChangeBucket(NotificationType notificationType)
            {
                // A fresh bucket per round keeps the added and removed lists separate between
                // rounds.
                ChangeBucket = new LinkChangeBucket(notificationType);
            }

            public override void Notify()
            {
                // Unlike the unit converters, the callback is called even when both lists are
                // empty; OnUnitCollectionChanged filters that case.
                LinkChangeBucket bucket = ChangeBucket as LinkChangeBucket;

                ChangeBucket = null;

                if (bucket != null)
                {
                    m_NotificationHandler(bucket.NotificationType, bucket.AddedCompileUnits, bucket.RemovedCompileUnits);
                }
            }
            #endregion

            #region LinkChangeBucket

            /// <summary>
            /// Holds only link destinations; attribute, creation and deletion callbacks are
            /// ignored.
            /// </summary>
            private class LinkChangeBucket : IChangeBucket
            {
                #region Members

                private readonly NotificationType m_NotificationType;
                private readonly List<ICoreObject> m_AddedCompileUnits;
                private readonly List<ICoreObject> m_RemovedCompileUnits;
                #endregion

                #region Properties

                public List<ICoreObject> AddedCompileUnits
                {
                    get
                    {
                        return m_AddedCompileUnits;
                    }
                }

                public List<ICoreObject> RemovedCompileUnits
                {
                    get
                    {
                        return m_RemovedCompileUnits;
                    }
                }
                #endregion

                #region Methods
                
                public LinkChangeBucket(NotificationType notificationType)
                {
                    m_NotificationType = notificationType;
                    m_AddedCompileUnits = new List<ICoreObject>();
                    m_RemovedCompileUnits = new List<ICoreObject>();
                }

                #endregion

                #region IChangeBucket members
                public NotificationType NotificationType
                {
                    get { return m_NotificationType; }
                }

                public void Add(ICoreObject changedObject, ISafeAttributeChange attributeChange)
                {
                    // not applicable
                }

                public void Add(ICoreObject changedObject, ILinkChange linkChange)
                {
                    // A destination can end up in both lists if one change reports both added and
                    // removed.
                    if(linkChange.IsAdded)
                    {
                        m_AddedCompileUnits.Add(linkChange.LinkDestination);
                    }
                    if (linkChange.IsRemoved)
                    {
                        m_RemovedCompileUnits.Add(linkChange.LinkDestination);
                    }
                }

                public void AddCreation(ICoreObject createdObject)
                {
                    // not applicable
                }
                public void AddDeletion(ICoreObject deletedObject)
                {
                    // not applicable

                }
                #endregion
            }
            #endregion

            #region ToString override

            public override string ToString()
            {
                // Shows the type name and the observed relation id, for example
                // "LinkChangeNotificationConverter RelationId: 42".
                return string.Format("{0} RelationId: {1}",  this.GetType().Name, m_RelationId);
            }
            #endregion
        }
        #endregion
    }
}
