/*
 * Holds one identifier entry for an ident manager and keeps its record, its dictionary entries and
 * its cross-reference locations in step. The name, RefId, scope, state, failsafe flag, dependency
 * list and persisted locations live in a TempIdentData record. Changing any of them marks an
 * attribute dirty; that publishes the change to the manager's change broker and buffers the ident
 * in the storage manager, unless the ident is temporary or deleted. Adding, deleting or updating a
 * location runs inside a manager transaction and goes to the external xref location manager. Each
 * operation that manager executes is then post-processed on the ident it concerns, and an ident
 * whose last location is removed is deleted. Check computes a working TempIdentState, and Adapt,
 * which does nothing unless Check ran first, turns it into IdentState and change flags.
 * SetIdentManager must run before most members, since they dereference the manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace;
using Siemens.Welrator.Lang.IdentManager.DOL.CrossRef;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IIdentInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IIdentInternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Base behaviour for idents; many members here are virtual defaults or empty hooks that
    /// derived ident kinds override, such as dependency lookup, reference updates, xref database
    /// updates and the symbol-info counter.
    /// </summary>
    [DebuggerDisplay("[Ident] {Name}  refId={RefId}  state={IdentState}"), SplContractImplementation(ContractType = typeof(IIdentDependencyInfo))]
    internal class Ident : IIdentPrivate, IIdentInternal, IIdent, DOLExternal.Ident.IIdentXRefInfo, IIdentVisitable,
        IIdentDependencyInfo, CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi.IIdentPersistentXRefInfo, IIdentDisplay
    {
        /// <summary>
        /// Backing record for the persisted attributes; every public property below reads and
        /// writes through it, and CopyDataFrom can swap it for another ident's record.
        /// </summary>
        private TempIdentData m_IdentData;
        /// <summary>
        /// Set once by SetIdentManager; until then it is null, and members that dereference it
        /// without a null check (ExternalXRefManager throws explicitly) fail.
        /// </summary>
        protected IBaseIdentManagerPrivate m_IdentManager;
        /// <summary>
        /// Created lazily by the DirtyAttributes getter so that it always carries the OnSetDirty
        /// callback.
        /// </summary>
        private IdentAttributes m_DirtyAttributes;

        /// <summary>
        /// Remembers the exact key used when the ident was added to the symbolic dictionary, so
        /// removal uses that same key even after Name or Scope has changed.
        /// </summary>
        private ISymbolicDictionaryKey m_SymbolicDictionaryKey;
        private bool m_IsUnpurgeable;
        /// <summary>
        /// Working state during a check/adapt cycle, kept apart from the persisted IdentState until
        /// Adapt copies it over.
        /// </summary>
        private IdentStates m_TempIdentState;

        /// <summary>
        /// Explicit deletion flag only; the IsDeleted getter also reports true for a missing,
        /// disposed or uninitialized manager or a stale lifetime id.
        /// </summary>
        private bool m_IsDeleted;
        /// <summary>
        /// Can be used to invalidate an ident, if it was cached too long
        /// </summary>
        protected uint m_IdentLifeTimeId;

        #region Properties

        /// <summary>
        /// Every location operation goes through this property, so all of them throw
        /// InvalidOperationException before SetIdentManager has run or when the manager lacks the
        /// external xref support interface.
        /// </summary>
        internal IIdentCompatibleXRefLocationManager ExternalXRefManager => m_IdentManager == null
            ? throw new InvalidOperationException("The ExternalXRefManager can not be retrieved from the idents identManager, as the identManager was not set yet (SetIdentManager() was not called).")
            : m_IdentManager is IExternalXRefLocationManagerSupport xRefManager
                ? xRefManager.ExternalXRefLocationManager
                : throw new InvalidOperationException("The ExternalXRefManager can not be retrieved from the idents identManager, as the identManager does not implement IExternalXRefLocationManagerSupport.");

        #endregion

        #region Constructor

        internal Ident(TempIdentData tempIdentData)
        {
            // A null record is rejected at once because every property reads through m_IdentData.
            if (tempIdentData == null) throw new ArgumentNullException(nameof(tempIdentData));
            m_IdentData = tempIdentData;

            // Starts outside any check cycle: working state Unused, not unpurgeable, no pending
            // modification flags.
            TempIdentState = IdentStates.Unused;
            IsUnpurgeableInternal = false;

            IdentModifiedState = IdentModified.False;

            // A negative RefId marks a non-persistent ident (IsPersistentIdent treats only refId
            // >= 0 as persistent); such an ident starts with one reference, and an Unknown state
            // is normalized to Unused.
            if (m_IdentData.RefId < 0)
            {
                TempRefCount = 1;
                if (m_IdentData.IdentState == IdentStates.Unknown)
                {
                    m_IdentData.IdentState = IdentStates.Unused;
                }
            }

            // Defaults the business-logic kind to the plain ident; the property has a public
            // setter for other kinds.
            IdentBl = IdentBusinessLogics.Ident;
            m_IsDeleted = false;
        }

        /// <summary>
        /// Consumes the DisplayChanged flag that CheckForDisplayChange set during Check; the flag
        /// is cleared first so a second call does nothing, and marking Name dirty routes the change
        /// through OnSetDirty. Called from AdaptInternal.
        /// </summary>
        internal void HandleDisplayChange()
        {
            if ((IdentModifiedState & IdentModified.DisplayChanged) == IdentModified.DisplayChanged)
            {
                IdentModifiedState &= ~IdentModified.DisplayChanged;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.ChangedAttributeName;
                DirtyAttributes.SetDirty(BaseIdentAttributes.Name);
            }
        }

        /// <summary>
        /// Only raises the DisplayChanged flag when the namespace checker reports a change that
        /// affects this ident; acting on it is left to HandleDisplayChange in the adapt phase.
        /// </summary>
        internal void CheckForDisplayChange()
        {
            ICheckAdaptNamespace myNameSpace = IdentManagerPrivate.CheckAdaptNamespace;
            NamespaceChangeKind changeKind = myNameSpace.DetermineNamespaceChangeOfContextObject();
            if (changeKind != NamespaceChangeKind.None && myNameSpace.IsAffectedByNamespaceChange(this, changeKind))
            {
                IdentModifiedState |= IdentModified.DisplayChanged;
            }
        }

        #endregion

        #region Container

        /// <summary>
        /// Getter-only auto property with no initializer, so this base class reports false; derived
        /// kinds can override it.
        /// </summary>
        internal virtual bool AllowsXrefWithAmbiguousIds { get; }

        #endregion


        #region Policy
        protected bool IsUnpurgeableInternal
        {
            get { return m_IsUnpurgeable; }
            set { m_IsUnpurgeable = value; }
        }


        /// <summary>
        /// Yields null when no manager is set or its facade is not of the ident-facing type; the
        /// Name and RefId setters test for that before touching dictionaries.
        /// </summary>
        internal IIdentDictionaryFacadeIdent IdentDictionaryFacade
        {
            get { return m_IdentManager?.IdentDictionaryFacade as IIdentDictionaryFacadeIdent; }
        }
        #endregion

        /// <summary>
        /// This key is used as key within the symbol dictionaries of the IdentDictionary
        /// </summary>
        public ISymbolicDictionaryKey SymbolicDictionaryKey
        {
            get { return m_SymbolicDictionaryKey; }
        }
        #region IIdent Member
        /// <summary>
        /// provides information on change status of this Ident.
        /// Don't use this to check whether an Ident is dirty,
        /// instead use IsDirty which is reflecting the real changes which have been made to it.
        /// </summary>
        /// <value>The change types.</value>
        public IdentChangeTypes ChangeTypes
        {
            get;
            set;
        }

        /// <summary>
        /// All dependent idents are already checked, e.g after merge of dependent ident temporary ident is checked recursivly
        /// </summary>
        internal bool IdentIsAlreadyChecked { get; set; }

        #endregion

        #region State / Check / Adapt / ...

        /// <summary>
        /// Returns the initial state of this ident, which is used before the ident is checked
        /// </summary>
        /// <value>The initial state for check.</value>
        protected IdentStates InitialIdentStateForCheck
        {
            get
            {
                // Clears the Unused, ExpiredLink, Changed and Deleted bits so a check starts from
                // the remaining persisted flags; for example, IdentState Valid|Changed yields
                // Valid.
                return (IdentState & ~IdentStates.Unused & ~IdentStates.ExpiredLink & ~IdentStates.Changed &
                        ~IdentStates.Deleted);
            }
        }

        /// <summary>
        /// Delegates to the manager, so it needs SetIdentManager to have run.
        /// </summary>
        protected ICoreObject Target => BaseIdentManagerPrivate.Target;

        #endregion

        #region IExportForWorkcenterOo member

        public IList<int> IdentRefIDs_ThatAreDependendOn_ThisIdent
        {
            // Returns the live list from the record, so callers that mutate it change the stored
            // dependencies directly.
            get { return IdentData.IdentDependencies; }
            set
            {
                // Assignment, even of the same list instance, marks IdentDependencies dirty;
                // AddInternalReference and RemoveInternalReference rely on this by mutating the
                // list and then assigning it back.
                IdentData.IdentDependencies = value;
                DirtyAttributes.SetDirty(BaseIdentAttributes.IdentDependencies);
            }
        }

        /// <summary>
        /// uses IdentRefIDs_ThatAreDependendOn_ThisIdent to obtain ident dependencies.
        /// </summary>
        public int[] IdentDeps => IdentRefIDs_ThatAreDependendOn_ThisIdent.ToArray();

        #endregion
        #region Identifier

        public bool IsDirty
        {
            // True as soon as any attribute flag is set, independent of ChangeTypes or
            // ExtendedChangeTypes.
            get { return DirtyAttributes.HasAnyFlag(); }
        }       

        public void ResetDirtyState()
        {
            // Resets the flags on the existing instance instead of going through the
            // DirtyAttributes setter, so OnUnsetDirty is not invoked from here.
            DirtyAttributes.Reset();
        }

        public bool IsDeleted
        {
            get
            {
                // Reports deleted when there is no manager, the manager is disposed or not
                // initialized, or the lifetime id captured in SetIdentManager no longer matches;
                // only otherwise does the explicit flag decide.
                return BaseIdentManagerPrivate == null || BaseIdentManagerPrivate.IsDisposed
                       || !BaseIdentManagerPrivate.IsInitialized || !IsLifeTimeIdValid()
                    ? true
                    : m_IsDeleted;
            }

            internal set
            {
                m_IsDeleted = value;
            }
        }
        #endregion

        #region Events
        public IdentAttributes DirtyAttributes
        {
            get
            {
                // The first access creates the flag set with OnSetDirty as callback, so marking
                // any attribute dirty triggers publishing and buffering.
                return m_DirtyAttributes ??
                       (m_DirtyAttributes = new IdentAttributes(OnSetDirty));
            }
            set
            {
                m_DirtyAttributes = value;
                //only trigger OnUnset if the value was SET to not dirty
                if (!m_DirtyAttributes.HasAnyFlag()) OnUnsetDirty();
            }
        }

        private void OnUnsetDirty()
        {
            // Takes the ident out of the storage manager's change buffer; with no manager or
            // storage manager it does nothing.
            m_IdentManager?.StorageManager?.UnbufferIdentForChange(this);
        }

        /// <summary>
        /// Called when an attribute of the m_Ident gets set to dirty.
        /// This can lead to several application-depending actions.
        /// </summary>
        /// <param name="changedAttributes">Specified changed attributes</param>
        private void OnSetDirty(IdentAttributes changedAttributes)
        {
            // Temporary idents are never published or buffered for storage.
            if (IsTemporaryIdent) return;
            // Deleted idents, including those whose manager is gone or whose lifetime id is stale,
            // are skipped as well.
            if (IsDeleted) return;
            // The change is published to the broker before the ident is buffered for storage.
            m_IdentManager?.InternalChangeBroker?.PublishIdentDataChanges(this, changedAttributes);
            m_IdentManager?.StorageManager?.BufferIdentForChange(this);
        }
        #endregion

        #region util
        /// <summary>
        /// Evaluated on every access through the IsTemporary extension.
        /// </summary>
        internal bool IsTemporaryIdent => this.IsTemporary();
        #endregion //utils


        /// <summary>
        /// Resolves the service from the manager's working context on every access; nothing is
        /// cached.
        /// </summary>
        internal IParseConstants ExtractionInterface => ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IParseConstants>
            (BaseIdentManagerPrivate.WorkingContext);

        #region IdentEvent

        /// <summary>
        /// Accumulates change flags with |= throughout this class; Adapt and MergeIdent read them
        /// to decide whether the ident is reported as changed.
        /// </summary>
        public ExtendedIdentChangeTypes ExtendedChangeTypes { get; set; }

        #endregion



        #region IIdent members (Implement interfaces only)

        IBaseIdentManager IIdent.IdentManager
        {
            get { return m_IdentManager; }
        }

        public IBaseIdentManagerPrivate BaseIdentManagerPrivate => m_IdentManager;

        internal IIdentManagerPrivate IdentManagerPrivate => m_IdentManager as IIdentManagerPrivate;

        internal IIdentCompatibleXRefLocationManager ExternalXRefLocationManager => ExternalXRefManager;

        public bool IsUnpurgeable
        {
            get { return IsUnpurgeableInternal; }
            set
            {
                // Only the setter is blocked in read-only mode; reading the flag is always
                // allowed.
                EnsureNotInReadOnlyMode();
                IsUnpurgeableInternal = value;
            }
        }
        /// <summary>
        /// This FSM is for updating by namespace change, set comment to dirty, ...
        /// like a third level.
        /// </summary>
        public IdentModified IdentModifiedState { get; set; }

        public virtual string Name
        {
            get { return IdentData.Name; }
            internal set
            {
                // Ordinal equality returns early, so assigning an unchanged name neither marks
                // Name dirty nor re-indexes the dictionaries.
                if (string.Equals(Name, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Throws when the concrete workflow manager does not allow the change, for example
                // a persistent ident with no transaction.
                CheckCanChangeIdent_OtherwiseThrow();

                ((IIdentAdministrationFacade)IdentDictionaryFacade)?.Remove(this);
                // The ident is taken out of the dictionary facade before the name changes and
                // added back afterwards, so name-based lookup is rebuilt from the new value; when
                // no facade is available, both calls are skipped.
                IdentData.Name = value;
                ((IIdentAdministrationFacade)IdentDictionaryFacade)?.Add(this);

                // Recorded both as an extended change type and as a dirty attribute, which also
                // publishes the change.
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.ChangedAttributeName;
                DirtyAttributes.SetDirty(BaseIdentAttributes.Name);
            }
        }

        public int RefId
        {
            get { return IdentData.RefId; }

            internal set
            {
                // An unchanged RefId does nothing, which avoids removing and re-adding every
                // location.
                if (RefId == value) return;
                
                // Materialized first so the same locations can be registered again under the new
                // RefId after the external manager has dropped the ident.
                var locations = Locations.ToList();
                ExternalXRefManager.RemoveIdent(this);

                //RemoveFormDataProvider (RefID)
                if (IdentDictionaryFacade != null)
                {
                    // Removal is keyed by the current RefId, so it must happen before
                    // IdentData.RefId changes.
                    RemoveFromRefIdDictionary(IdentDictionaryFacade);
                }
                // UpdateReferences reads RefId as the old id, so it has to run while the old value
                // is still stored.
                UpdateReferences(value);

                IdentData.RefId = value;

                //AddToDataProvider  (RefID)
                if (IdentDictionaryFacade != null)
                {
                    // Re-registers the ident under the new RefId.
                    AddToRefIdDictionary(IdentDictionaryFacade);
                }

                // Restores every snapshotted location for the ident under its new RefId.
                foreach (var xRefLocation in locations)
                {
                    ExternalXRefManager.AddLocation(this, xRefLocation);
                }

                DirtyAttributes.SetDirty(BaseIdentAttributes.RefId);
            }
        }

        public RefId RefId_Casted => (RefId)RefId;

        public bool FailSafe
        {
            get { return IdentData.Failsafe; }
            internal set
            {
                // Only a real change records ChangedAttributeFailSafe and marks the attribute
                // dirty.
                if (FailSafe != value)
                {
                    IdentData.Failsafe = value;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.ChangedAttributeFailSafe;
                    DirtyAttributes.SetDirty(BaseIdentAttributes.Failsafe);
                }
            }
        }

        public IdentStates IdentState
        {
            get { return IdentData.IdentState; }
            // Public and without a transaction check; Adapt and the Set/ResetPersistentState
            // helpers write through here, so each real change marks IdentState dirty.
            set
            {
                if (IdentState != value)
                {
                    IdentData.IdentState = value;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.ChangedIdentState;
                    DirtyAttributes.SetDirty(BaseIdentAttributes.IdentState);
                }
            }
        }

        public OperandScope Scope
        {
            get { return IdentData.Scope; }
            internal set
            {
                if (Scope == value) return;
                
                // The symbolic key depends on the scope, so the entry is removed under the old key
                // and re-added under a key built from the new scope; both calls throw
                // ArgumentNullException when no dictionary facade is available.
                RemoveFromSymbolicDictionary(IdentDictionaryFacade);
                IdentData.Scope = value;
                AddToSymbolicDictionary(IdentDictionaryFacade);
                
                DirtyAttributes.SetDirty(BaseIdentAttributes.Scope);
            }
        }

        public virtual bool Used
        {
            // Non-temporary idents always report false, whatever the record's Used flag holds.
            get { return IsTemporaryIdent && m_IdentData.Used; }
            set
            {
                // The setter stores the flag for any ident, but only temporary ones expose it
                // through the getter.
                EnsureNotInReadOnlyMode();
                m_IdentData.Used = value;
            }
        }

       

        public IEnumerable<CrossRefLocation> PersistentXRefLocations
        {
            get
            {
                // Returns the record's cached copy; post-processing refreshes it from the external
                // xref manager after each executed add or delete.
                return IdentData.XRefLocationsEnumerable;
            }
            internal set
            {
                // Assigning requires change permission and marks XRefLocations dirty, which also
                // publishes the change.
                CheckCanChangeIdent_OtherwiseThrow();
                IdentData.XRefLocationsEnumerable = value;
                DirtyAttributes.SetDirty(BaseIdentAttributes.XRefLocations);
            }
        }

        /// <summary>
        /// Same data as PersistentXRefLocations; the live query on the external manager is
        /// PersistentLocations.
        /// </summary>
        public IEnumerable<CrossRefLocation> Locations => PersistentXRefLocations;

        public virtual void DeleteLocation(int netId, int uId)
        {
            EnsureNotInReadOnlyMode();
            EnsureCanAccessIdent();

            // A deleted ident is left alone, after the read-only check has already run.
            if (IsDeleted) return;
            // Throws IdentManagerException when more than one location matches, except in the
            // contexts listed in GetUniqueXRefLocationForNetIdUId.
            CrossRefLocation? crossRefToDelete = GetUniqueXRefLocationForNetIdUId(netId, uId);
            // No matching location means nothing to delete.
            if (!crossRefToDelete.HasValue)
                return;

            using (BaseIdentManagerPrivate.Transaction())
            {
                DeleteLocation(crossRefToDelete.Value);
            }
        }

        public void DeleteAllLocationsInNet(int netId)
        {
            EnsureNotInReadOnlyMode();
            // The transaction is opened before the temporary test, so temporary idents still open
            // and close an empty transaction.
            using (BaseIdentManagerPrivate.Transaction())
            {
                if (IsTemporaryIdent) return;

                DeleteAllLocationsInNetOfExternalXRefManager(netId);
            }
        }

        private void DeleteAllLocationsInNetOfExternalXRefManager(int netId)
        {
            if (IsDeleted) return;
            // Snapshotted with ToList because each DeleteLocation call changes the manager's
            // location set while the loop runs.
            IEnumerable<CrossRefLocation> locsToDelete = ((IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager).GetLocationsWithNetId(this, netId).ToList();

            foreach (CrossRefLocation loc in locsToDelete)
            {
                DeleteLocation(loc);
            }
        }

        public virtual void DeleteLocation(CrossRefLocation xRefLocation)
        {
            EnsureNotInReadOnlyMode();
            EnsureCanAccessIdent();

            // Temporary idents have no external xref entries, so there is nothing to delete.
            if (IsTemporaryIdent) return;

            using (BaseIdentManagerPrivate.Transaction())
            {
                DeleteLocationFromExternalXRefManager(xRefLocation);
            }
        }

        private void DeleteLocationFromExternalXRefManager(CrossRefLocation xRefLocation)
        {
            if (IsTemporaryIdent || IsDeleted) return;
            IIdentCompatibleXRefOperationResult operationResult = ExternalXRefManager.RemoveLocation(this, xRefLocation);
            // Post-processing runs only when the manager reports executed operations; those may
            // include removals cascaded to other idents.
            if (operationResult.ExectutedOperations.Any()) PostProcessXRefOperation(operationResult);
        }

        public void PostProcessXRefOperation(IIdentCompatibleXRefOperationResult result)
        {
            // Each executed operation names the ident it concerns, which need not be this one, so
            // post-processing is dispatched to that ident; other operation kinds are ignored.
            foreach (IIdentCompatibleXRefOperation operation in result.ExectutedOperations)
            {
                var ident = operation.Ident as Ident;
                switch (operation.OperationKind)
                {
                    case XRefOperationKind.Add:
                        ident.PostProcessXRefAddOperation(operation.Location);
                        break;
                    case XRefOperationKind.Delete:
                        ident.PostProcessXRefDeleteOperation(operation.Location);
                        break;
                    default:
                        break;
                }
            }
        }

        internal void PostProcessDependencyChange(int newDependencyRefId)
        {
        // An unknown RefId, or one that does not resolve to an Ident, leaves the xref state
        // untouched.
        Ident newDependency = BaseIdentManagerPrivate.Get(newDependencyRefId) as Ident;
        if (newDependency == null) return;
        // The manager re-homes this ident's locations for the new dependency, and the resulting
        // operations are post-processed like any add or delete.
        IIdentCompatibleXRefOperationResult operationResult = ((IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager).HandleDependencyChanged(this, newDependency);
        PostProcessXRefOperation(operationResult);
        }

        internal void PostProcessDependencyDeleted(IIdent dependency)
        {
            // A null dependency means nothing to hand over to the manager.
            if (dependency == null) return;
        IIdentCompatibleXRefOperationResult operationResult = ((IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager).HandleDependencyDeleted(this, dependency);
        PostProcessXRefOperation(operationResult);
        }

        public virtual void PostProcessXRefDeleteOperation(CrossRefLocation deletedLocation)
        {
            // Calls the internal variant with checkForDelete left true, so losing the last
            // location deletes the ident.
            PostProcessXRefDeleteOperationInternal(deletedLocation);
        }

        private void PostProcessXRefDeleteOperationInternal(CrossRefLocation deletedLocation, bool checkForDelete = true)
        {
            // Reloads the cached location list from the external manager, which also marks
            // XRefLocations dirty.
            PersistentXRefLocations = ExternalXRefManager.GetLocations(this);
            // The subclass hook and the symbol-info counter see the deleted location only after
            // the cache is refreshed.
            DeleteLocationFromXrefDataBase(deletedLocation);
            CheckForSymbolInfoPathCrossRefAndUpdateCounter(deletedLocation, null);
            // With checkForDelete false, or with locations left, the ident is kept; only an ident
            // that is not yet deleted and has no location left is removed.
            if (!checkForDelete || PersistentXRefLocations.Any()) return;
            if (!IsDeleted)
                RemoveIdent();
        }

        public virtual void PostProcessXRefAddOperation(CrossRefLocation addedLocation)
        {
            PostProcessXRefAddOperationInternal(addedLocation);
        }

        private void PostProcessXRefAddOperationInternal(CrossRefLocation addedLocation)
        {
            // Refreshes the cache first, then updates the symbol-info counter, then lets the
            // subclass store the location.
            PersistentXRefLocations = ExternalXRefManager.GetLocations(this);
            CheckForSymbolInfoPathCrossRefAndUpdateCounter(null, addedLocation);
            AddLocationToXrefDataBase(addedLocation);
        }
        #endregion

        internal virtual void RemoveIdent()
        {
            // Copied because RemoveReferenceToOtherIdent on a dependent may change this list
            // during the loop.
            List<int> internalRefIds = new List<int>(IdentRefIDs_ThatAreDependendOn_ThisIdent);
            foreach (int dependentRefId in internalRefIds)
            {
                (BaseIdentManagerPrivate.Get(dependentRefId) as Ident)?.RemoveReferenceToOtherIdent();
            }

            // Removes this ident's RefId from the dependency list of every ident it depends on,
            // including index dependencies, before the manager deletes it.
            foreach (Ident dependend in GetIdents_ThisIdent_DependsOn(true).Cast<Ident>())
            {
                dependend.RemoveInternalReference(RefId);
            }

            ((IIdentManagerPrivate)BaseIdentManagerPrivate).DeleteIdent(this, false);
        }

        internal virtual SyntaxCheckReason GetSyntaxCheckReason()
        {
            // Any recorded change type, not only a particular one, asks for a syntax check of
            // referencing code.
            if (ChangeTypes != IdentChangeTypes.Unknown)
                return SyntaxCheckReason.XRef_ReferencingIdentChanged;
            return SyntaxCheckReason.None;
        }

        #region ExternalXRefManager interaction
        public virtual void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            //add the given location to the persistent ExternalXRefLocationDataBase
            //This method will be overridden in derived classes.
        }

        public virtual void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            //delete the given location from the persistent ExternalXRefLocationDataBase
            //This method will be overridden in derived classes.
        }

        public void AddLocation(CrossRefLocation xrefLocation)
        {
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                // A plain add, with exchange disabled; the nested overload opens its own
                // transaction inside this one.
                AddLocation(xrefLocation, false);
            }
        }

        public virtual void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            EnsureNotInReadOnlyMode();
            // EnsureCanAccessIdent has no body here.
            EnsureCanAccessIdent();

            using (BaseIdentManagerPrivate.Transaction())
            {
                AddOrExchangeLocationOnExternalXRefManager(xrefLocation, exchangeXref);
            }
        }

        private void AddOrExchangeLocationOnExternalXRefManager(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            // Temporary or deleted idents are skipped without adding anything.
            if (IsTemporaryIdent || IsDeleted) return;
            // With exchange, for example for a location with NetId 3 and UId 7, the first
            // persisted entry with those ids is replaced; if none exists, execution falls through
            // to a plain add.
            if (exchangeXref)
            {
                // Exchange from ExternalXRefManager is only allowed for one unique entry
                IEnumerable<CrossRefLocation> locations = ((IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager).GetPersistentLocationsWithNetIdUid(this, xrefLocation.NetId, xrefLocation.UId);
                foreach (CrossRefLocation loc in locations)
                {
                    UpdateLocation(loc, xrefLocation);
                    // There is only one entry, therefore we can return after the update.
                    return;
                }
            }
            // If the location couldn't be exchanged (because it doesn't exist), we want to add it, because the exchange should behave like an IdentMap-Set operation.
            AddLocationOnExternalXRefManager(xrefLocation);
        }

        private void AddLocationOnExternalXRefManager(CrossRefLocation xrefLocation)
        {
            if (IsTemporaryIdent || IsDeleted) return;
            // Post-processing runs only when the manager actually executed operations, for example
            // not for an add it rejected.
            IIdentCompatibleXRefOperationResult operationResult = ExternalXRefManager.AddLocation(this, xrefLocation);
            if (operationResult.ExectutedOperations.Any()) PostProcessXRefOperation(operationResult);
        }
        #endregion

        #region XRef interaction
        public IIdentXRefLookupResult GetLocations(int netID, int uid)
        {
            // The read-only check applies to this lookup too, so it throws
            // InvalidIdentAccessException while read-only mode is active.
            EnsureNotInReadOnlyMode();
            EnsureCanAccessIdent();

            // Collects every location matching both ids; the result can be empty.
            IdentXRefLookupResult result = new IdentXRefLookupResult();
            foreach (CrossRefLocation loc in ((IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager).GetLocationsWithNetIdUid(this, netID, uid))
            {
                result.Add(loc);
            }

            return result;
        }

        /// <summary>
        /// Looks up the unique CrossRefLocation that can be referenced by the given NetdID and UID.
        /// </summary>
        /// <exception cref="IdentManagerException">If there is more than one location matching the NetId and UId, because in that case
        /// it is not amiguous which location rsp. block rung to delete.</exception>
        public CrossRefLocation? GetUniqueXRefLocationForNetIdUId(int netId, int uId)
        {
            // Stays null when nothing matches; the caller then skips the delete.
            CrossRefLocation? crossRefToDelete = null;

            IEnumerable<CrossRefLocation> crossRefs = ((IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager).GetLocationsWithNetIdUid(this, netId, uId);
            using (IEnumerator<CrossRefLocation> it = crossRefs.GetEnumerator())
            {
                if (it.MoveNext())
                {
                    crossRefToDelete = it.Current;
                    // A second match is an error unless the consistency check-and-repair context
                    // is active or the global context is CreateRefId; in those cases the first
                    // match wins.
                    if (it.MoveNext() && !ActionContext<Siemens.Welrator.Lang.Consistency.CheckAndRepairContext>.IsActive && GlobalContext.CurrentContext != OperationContext.CreateRefId)
                    {
                        throw new IdentManagerException("Could not delete XRefLocation because XRefLocation to delete could not be determined.");
                    }
                }
            }

            return crossRefToDelete;
        }

        public virtual bool UpdateLocation(CrossRefLocation xrefLocation)
        {
            EnsureNotInReadOnlyMode();
            EnsureCanAccessIdent();

            using (BaseIdentManagerPrivate.Transaction())
            {
                // The current location is looked up by the new location's NetId and UId, so an
                // update can change any other part of the location but not those ids.
                CrossRefLocation? currentXrefLocation = GetUniqueXRefLocationForNetIdUId(xrefLocation.NetId, xrefLocation.UId);

                bool result = false;
                if (currentXrefLocation.HasValue)
                {
                    // An identical location counts as success without touching the manager;
                    // otherwise the result of the two-argument update decides.
                    if ((currentXrefLocation.Value.Equals(xrefLocation) || UpdateLocation(currentXrefLocation.Value, xrefLocation)))
                    {
                        result = true;
                    }
                }
                // False when no location with those ids exists or when the manager judged the two
                // locations equal.
                return result;
            }
        }

        /// <returns>False if currentLocation and newLocation are equal</returns>
        public virtual bool UpdateLocation(CrossRefLocation currentXRefLocation, CrossRefLocation newXRefLocation)
        {
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                // Runs inside its own transaction, nested when the caller already holds one.
                return UpdateLocationInExternalXRefManager(currentXRefLocation, newXRefLocation);
            }
        }

        private bool UpdateLocationInExternalXRefManager(CrossRefLocation currentXRefLocation,
            CrossRefLocation newXRefLocation)
        {
            // Temporary or deleted idents report success without any change.
            if (IsTemporaryIdent || IsDeleted) return true;
            IIdentCompatibleXRefLocationManagerInternal externalManager = (IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager;
            // Locations the manager considers equal are not exchanged, and false is returned.
            if (externalManager.CompareXRefLocations(currentXRefLocation, newXRefLocation))
            {
                return false;
            }
            // When the current location is not persisted, nothing is exchanged; the result tells
            // whether the new location is already persisted.
            if (!externalManager.GetPersistentLocationsWithNetIdUid(this, currentXRefLocation.NetId, currentXRefLocation.UId).Any())
            {
                return externalManager.GetPersistentLocationsWithNetIdUid(this, newXRefLocation.NetId, newXRefLocation.UId).Any();
            }
            // Both the remove and the add run before any post-processing, so the refreshed
            // location list already holds the new entry.
            IIdentCompatibleXRefOperationResult removeResult = ExternalXRefManager.RemoveLocation(this, currentXRefLocation);
            IIdentCompatibleXRefOperationResult addResult = ExternalXRefManager.AddLocation(this, newXRefLocation);

            // The removals are post-processed with checkForDelete false, so an ident whose only
            // location is being exchanged is not deleted midway.
            foreach (IIdentCompatibleXRefOperation executedOperation in removeResult.ExectutedOperations)
            {
                ((Ident)executedOperation.Ident).PostProcessXRefDeleteOperationInternal(executedOperation.Location, false);
            }

            foreach (IIdentCompatibleXRefOperation executedOperation in addResult.ExectutedOperations)
            {
                ((Ident)executedOperation.Ident).PostProcessXRefAddOperationInternal(executedOperation.Location);
            }
            return true;
        }
        #endregion //XRef interaction

        /// <summary>
        /// Counting only applies to temporary idents; persistent ones return immediately.
        /// </summary>
        public void AddReference()
        {
            EnsureCanAccessIdent();
            EnsureNotInReadOnlyMode();
            if (!IsTemporaryIdent) return;

            // This ident is counted first, then each ident it depends on, recursively through
            // their own AddReference.
            BaseIdentManagerPrivate.AddReference(this);

            foreach (IIdent ident in GetIdents_ThisIdent_DependsOn())
            {
                ident.AddReference();
            }
        }


        public void DeleteReference()
        {
            EnsureCanAccessIdent();
            EnsureNotInReadOnlyMode();
            if (!IsTemporaryIdent) return;

            // Releases the dependencies before this ident itself, the reverse of AddReference.
            foreach (IIdent ident in GetIdents_ThisIdent_DependsOn())
            {
                ident.DeleteReference();
            }

            BaseIdentManagerPrivate.DeleteReference(this);
        }

        #region IIdentDisplay Members

        /// <summary>
        /// Uses the Simple strategy with a default string configuration.
        /// </summary>
        public string Display => GetDisplay(IdentDisplayStringStrategies.Simple);

        public virtual string GetDisplay(IdentDisplayStringStrategies strategy)
        {
            // The provider is chosen per strategy by the manager.
            return BaseIdentManagerPrivate.GetIdentDisplayStringProvider(strategy)
                .GetDisplayString(this, new IdentStringConfiguration());
        }

        public string GetDisplay(IdentDisplayStringStrategies strategy, IdentStringConfiguration configuration)
        {
            return BaseIdentManagerPrivate.GetIdentDisplayStringProvider(strategy)
                .GetDisplayString(this, configuration);
        }

        internal virtual bool RequiresDependencyAfterMerge(Ident dependency)
        {
            // By default every dependency is kept after a merge; derived kinds can opt out.
            return true;
        }

        /// <summary>
        /// This method is used when an identManager has a link from Ident to an external object (which would be a BlockInterface), which is not part of the identmanager 
        /// Returns null, because the Ident does not link anywhere. It has to override this method to do so (BlockInterfaceIdent)
        /// </summary>
        internal virtual ICoreObject GetExternalObject()
        {
            return null;
        }
        #endregion

        public virtual bool IsValid()
        {
            // Accepts any state with the Unused bit, exactly Changed, or exactly
            // ExceptionInitDeinit with or without Changed; for example Unused|Changed passes,
            // while Valid|Changed passes none of the tests.
            return IsValidBase() ||
                   IdentState == IdentStates.ExceptionInitDeinit ||
                   IdentState == (IdentStates.ExceptionInitDeinit | IdentStates.Changed);
        }

        public bool IsValidForMake()
        {
            // Same base test, but any state carrying ExceptionInitDeinit is rejected, so a state
            // of exactly Changed is accepted here.
            return IsValidBase() && ((IdentState & IdentStates.ExceptionInitDeinit) != IdentStates.ExceptionInitDeinit);
        }


        public void UpdateLocation(CrossRefLocation xrefLocation, bool createIfNotFound)
        {
            // When no location with the same NetId and UId exists, updated is false and the
            // location is added instead if createIfNotFound is set.
            bool updated = UpdateLocation(xrefLocation);

            if (!updated && createIfNotFound)
            {
                AddLocation(xrefLocation);
            }
        }

        #region TempIdent
        public IdentStates TempIdentState
        {
            get { return m_TempIdentState; }
            set { m_TempIdentState = value; }
        }

        /// <summary>
        /// Called at the start of Check so overrides can drop cached data before the check.
        /// </summary>
        public virtual void ResetCachesAfterEventing()
        {
        }

        public virtual IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents = true)
        {
            // The base ident depends on nothing; AddReference, DeleteReference and RemoveIdent
            // rely on overrides to reach dependencies.
            return new List<IIdent>();
        }

        public virtual IEnumerable<IIdent> GetXRefRelevantDependentIdents()
        {
            yield break;
        }

        public IEnumerable<CrossRefLocation> GetXRefLocationsOfNetwork(int netId)
        {
            // Deferred query on the external manager; it is not filtered by read-only mode or
            // deletion.
            return ((IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager).GetLocationsWithNetId(this, netId);
        }

        public virtual void Accept(IIdentVisitor tdv)
        {
            // Derived kinds override this so the visitor sees their own type; SetIdentManager uses
            // it to run the initialization visitor.
            tdv.Visit_Ident(this);
        }

        public virtual string GetSymbolicIdentString()
        {
            // Uses the manager's default provider with a non-default string configuration.
            return BaseIdentManagerPrivate.IdentDisplayStringProvider
                .GetDisplayString(this, new IdentStringConfiguration(false, false));
        }

        internal virtual void CopyDataFrom(Ident sourceIdent)
        {
            // Only a record for the same RefId may be taken over.
            if (sourceIdent.RefId != RefId)
            {
                throw new IdentManagerException("won't copy data from an Ident with different RefId");
            }

            // The manager must be the very same instance, compared by reference.
            if (!ReferenceEquals(m_IdentManager, sourceIdent.m_IdentManager))
            {
                throw new IdentManagerException("won't copy data from an Ident belonging to a different IdentManager");
            }

            // Only the data record is replaced; dirty flags, change types, working state and
            // dictionary registrations are left as they are.
            m_IdentData = sourceIdent.m_IdentData;
        }

        internal virtual void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> func)
        {
        }

        public virtual void AddToSymbolicDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            if (identDictionaryFacade == null) throw new ArgumentNullException(nameof(identDictionaryFacade));

            // The key is built from the current data; a null key means the ident is not
            // registered, and the field stays null, so a later remove does nothing.
            m_SymbolicDictionaryKey = BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(this);
            if (m_SymbolicDictionaryKey != null)
            {
                identDictionaryFacade.AddToSymbolicDictionary(m_SymbolicDictionaryKey, this);
            }
        }

        public virtual void RemoveFromSymbolicDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            if (identDictionaryFacade == null) throw new ArgumentNullException(nameof(identDictionaryFacade));

            // Removes under the remembered key and forgets it, so a second call does nothing.
            if (m_SymbolicDictionaryKey != null)
            {
                identDictionaryFacade.RemoveFromSymbolicDictionary(m_SymbolicDictionaryKey, this);
                m_SymbolicDictionaryKey = null;
            }
        }

        public virtual void AddToRefIdDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            if (identDictionaryFacade == null) throw new ArgumentNullException(nameof(identDictionaryFacade));
            // Registration is keyed by the ident's current RefId.
            identDictionaryFacade.AddToRefIdDictionary(this);
        }

        public virtual void RemoveFromRefIdDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            if (identDictionaryFacade == null) throw new ArgumentNullException(nameof(identDictionaryFacade));
            // Removal uses the current RefId, which is why the RefId setter calls this before
            // changing the value.
            identDictionaryFacade.RemoveFromRefIdDictionary(RefId);
        }

        /// <summary>
        /// Set to 1 by the constructor for negative RefIds.
        /// </summary>
        public uint TempRefCount { get; set; }

        /// <summary>
        /// Performs a check on the ident. If checkDeep is set to true, this ident will also check dependent idents
        /// </summary>
        public void Check(bool checkDeep = false, bool performReloadOfLinks = true)
        {
            // Order matters: caches are cleared, the working state is seeded from the persisted
            // state without transient bits, and modification flags are cleared before
            // CheckInternal records new ones.
            ResetCachesAfterEventing();
            TempIdentState = this.InitialIdentStateForCheck;
            IdentModifiedState = IdentModified.False;

            if(performReloadOfLinks)
            {
                // Resynchronizes the link to the external object through the storage manager
                // before checking, unless the caller opts out.
                ReloadLink_ToExternalObject();
            }

            CheckInternal(checkDeep);

            // A check that produced no state settles on Unused, but only when nothing or just the
            // name was flagged as modified.
            if(TempIdentState == IdentStates.Unknown )
            {
                if ((IdentModifiedState == IdentModified.False) || (IdentModifiedState == IdentModified.Name ))
                {
                    TempIdentState = IdentStates.Unused;
                }
            }
            // Arms Adapt, which returns immediately without this flag and clears it when done.
            IdentIsAlreadyChecked = true;

        }

        public void ReloadLink_ToExternalObject()
        {
            // Requires both a manager and a storage manager.
            m_IdentManager.StorageManager.SynchronizeExternalLinkOfIdent(this, false);
        }

        internal virtual void CheckInternal(bool checkDeep = false)
        {
            // The base check always yields Valid and then flags a namespace-driven display change
            // if one applies.
            TempIdentState = IdentStates.Valid;
            CheckForDisplayChange();
        }

        /// <summary>
        /// This is a wrapper for static method which will get host ident using baseIdentID
        /// </summary>
        internal void AddInternalReferenceToIdent(int identToAdd, int baseIdent)
        {
            (BaseIdentManagerPrivate.Get(baseIdent) as Ident)?.AddInternalReference(identToAdd);
        }

        internal void AddInternalReference(int refId)
        {
            // Temporary and persistent idents are never linked: for example, refId -3 added to an
            // ident with RefId 12 is ignored, and so is refId 4 added to an ident with RefId -2.
            if ((refId < 0 && RefId >= 0) || (refId >= 0 && RefId < 0))
            {
                return;
            }

            // The stored list is mutated in place; duplicates are not added.
            IList<int> newArray = IdentRefIDs_ThatAreDependendOn_ThisIdent;

            if (!newArray.Contains(refId))
            {
                newArray.Add(refId);
            }

            // New: Add transaction
            using (IsPersistentIdent(refId) ? BaseIdentManagerPrivate.Transaction() : null)
            {
                // Assigning the list back runs the setter that marks IdentDependencies dirty; the
                // transaction above is opened only for persistent refIds (>= 0), and a null using
                // resource is legal and disposes nothing.
                IdentRefIDs_ThatAreDependendOn_ThisIdent = newArray;
            }
        }


        internal void RemoveInternalReference(int i)
        {
            IList<int> newArray = IdentRefIDs_ThatAreDependendOn_ThisIdent;

            // An absent refId returns early, so nothing is marked dirty.
            if (!newArray.Contains(i))
            {
                return;
            }
            newArray.Remove(i);

            // New: Add transaction
            using (IsPersistentIdent(i) ? BaseIdentManagerPrivate.Transaction() : null)
            {
                IdentRefIDs_ThatAreDependendOn_ThisIdent = newArray;
            }
        }

        /// <summary>
        /// The sign convention used throughout: 0 and above are persistent, negative values are
        /// temporary.
        /// </summary>
        private bool IsPersistentIdent(int refId) => refId >= 0;

        internal void UpdateReferences(int newRefId)
        {
            // Each dependent is asked to swap the current RefId for the new one; ids that do not
            // resolve to an Ident are skipped.
            foreach (int identInt in IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                (BaseIdentManagerPrivate.Get(identInt) as Ident)?.UpdateReference(RefId, newRefId);
            }

            // The old id is still stored in the record at this point, since the RefId setter calls
            // this before assigning.
            UpdateInternalReferencesToThisIdent(this.RefId, newRefId);
        }

        internal virtual void UpdateReference(int oldRefId, int newRefId)
        {
            //Empty implementation
        }

        internal virtual void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
        {
            //Empty implementation
        }

        internal virtual void RemoveReferenceToOtherIdent()
        {
            //Empty implementation
        }

        public void Adapt(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // Adapt only acts after Check has set IdentIsAlreadyChecked, and it resets that flag
            // at the end.
            if (!IdentIsAlreadyChecked)
            {
                return;
            }

            // Unused is dropped before adapting; it returns only if the state ends up Unknown.
            TempIdentState &= ~IdentStates.Unused;

            AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);

            if (ExtendedChangeTypes != ExtendedIdentChangeTypes.Unknown) //Es wurde irgendetwas veraendert beim adapten
            {
                AddToIdentList(adaptedIdentList);
            }

            if (TempIdentState == IdentStates.Unknown)
            {
                TempIdentState = IdentStates.Unused;
            }

            // A Valid state without Changed, Ambiguous, Missing, Deleted or FatalError collapses
            // to Valid plus whatever the UnitStates extension keeps.
            if ((TempIdentState & IdentStates.Valid) != 0 &&
                (TempIdentState & IdentStates.Changed) == 0 &&
                (TempIdentState & IdentStates.Ambiguous) == 0 &&
                (TempIdentState & IdentStates.Missing) == 0 &&
                (TempIdentState & IdentStates.Deleted) == 0 &&
                (TempIdentState & IdentStates.FatalError) == 0)
            {
                TempIdentState = IdentStates.Valid | TempIdentState.UnitStates();
            }
            // ExpiredLink overrides every other bit.
            if ((TempIdentState & IdentStates.ExpiredLink) != 0)
            {
                TempIdentState = IdentStates.ExpiredLink;
            }

            if (TempIdentState != IdentState)
            {
                // Leaving an expired link is reported separately; for example, a persisted
                // ExpiredLink with a new working state of Valid adds
                // ChangedIdentStateExpiredLinkReset, then all four change types and
                // ChangedIdentState.
                if (((IdentState & IdentStates.ExpiredLink) != 0) && ((TempIdentState & IdentStates.ExpiredLink) == 0))
                {
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.ChangedIdentStateExpiredLinkReset;
                }

                ChangeTypes |= IdentChangeTypes.Name | IdentChangeTypes.Scope | IdentChangeTypes.DependencyRefId | IdentChangeTypes.Object;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.ChangedIdentState;
            }

            // Any state difference or recorded change puts the ident into the adapted list and
            // persists the working state through the IdentState setter.
            if ((TempIdentState != IdentState) ||
                (ChangeTypes != IdentChangeTypes.Unknown) ||
                (ExtendedChangeTypes != ExtendedIdentChangeTypes.Unknown))
            {
                AddToIdentList(adaptedIdentList);
                IdentState = TempIdentState;
            }
            IdentModifiedState = IdentModified.False;

            // An ident that is in the adapted list but has no change types gets all four, so
            // receivers always see some change.
            if (ChangeTypes == IdentChangeTypes.Unknown && adaptedIdentList.Contains(this))
            {
                ChangeTypes = IdentChangeTypes.Name | IdentChangeTypes.Scope | IdentChangeTypes.DependencyRefId | IdentChangeTypes.Object;
            }

            IdentIsAlreadyChecked = false;
        }

        internal virtual void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // When the fake merge succeeds, this ident has been merged into a replacement and its
            // display handling is skipped.
            if (FakeMerge(mergedIdentList))
            {
                return;
            }

            HandleDisplayChange();
        }

        internal virtual SyntaxCheckReason AdaptCreationIdOnly()
        {
            return SyntaxCheckReason.None;
        }

        /// <summary>
        /// Adapts the ident according to the arrived events (NotificiationCharacteristics).
        /// </summary>
        public virtual void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
        }

        public virtual void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
        }

        internal virtual void UndoTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
        }

        internal void UpdateInternalReferences(IIdentEventDispatcher eventDispatcher)
        {
            //update the references events and append them
            IIdentEventDispatcher refUpdateEvents = NotificationHelper.UpdateInternalReferences(this, eventDispatcher, IdentManagerPrivate);
            eventDispatcher.AppendEvents(refUpdateEvents);
        }

        internal virtual void MergeIdent(IIdent oldIdent, IIdentEventDispatcher myEventDispatcher)
        {
            IList<IIdent> mergeIdentList = new List<IIdent>();
            // Merges with deletion of the obsolete ident, then reports each recorded pair and this
            // ident's own change.
            MergeIdent(oldIdent, mergeIdentList, true);

            CreateEventsForMergedIdents(mergeIdentList, myEventDispatcher);
            myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, ExtendedChangeTypes);
        }

        /// <summary>
        /// Merges the old ident into this one and deletes it; the caller reports the merge.
        /// </summary>
        internal void MergeIdent(IIdent oldIdent)
        {
            // Deletes the obsolete ident; the pair list is discarded, so no merge events are
            // created here.
            MergeIdent(oldIdent, new List<IIdent>(), true);
        }

        internal void CreateEventsForMergedIdents(IList<IIdent> mergedIdentList, IIdentEventDispatcher myEventDispatcher)
        {
            // The list holds consecutive pairs of the surviving ident and the ident merged into
            // it, so it steps by two and reports the second as merged into the first.
            for (int i = 0; i < mergedIdentList.Count; i = i + 2)
            {
                var baseIdent = mergedIdentList[i];
                var dependentIdent = mergedIdentList[i + 1];
                myEventDispatcher.AddMergedIdents(dependentIdent, baseIdent, NotificationType.Changed);
            }
        }

        /// <summary>
        /// Merges the old ident into this ident within the ident manager and
        /// adds both idents to the merged ident list.
        /// </summary>
        /// <param name="deleteObsoleteIdent">
        /// true: delete obsolete ident in the ident manager (useful on import)
        /// false: do not delete the obslolete ident, dependents point to the ident but the data points to the merged base ident
        /// </param>
        public virtual void MergeIdent(IIdent oldIdent, IList<IIdent> mergedIdentList, bool deleteObsoleteIdent, bool allowIdentRemoval = true)
        {
            // The manager performs the merge; this ident survives and oldIdent is merged into it.
            IIdent mergedIdent = (IIdent)this;

            //Perform the actual merge of this objects within the ident manager
            IdentManagerPrivate.MergeIdents(mergedIdent, oldIdent, deleteObsoleteIdent);


            // Appended as a pair, survivor first, which CreateEventsForMergedIdents and
            // GetMergedIdent depend on.
            mergedIdentList.Add(mergedIdent);
            mergedIdentList.Add(oldIdent);
        }

        /// <summary>
        /// Returns the ident this ident has been merged into, as stored in the mergedIdentList.
        /// Returns this ident if it has not been merged.
        /// </summary>
        /// <param name="mergedIdentList">ident merge List</param>
        public IIdent GetMergedIdent(IList<IIdent> mergedIdentList)
        {
            // The manager may rewrite the pair list in place before the search.
            IdentManagerPrivate.CompressMergedIdentList(mergedIdentList);

            int oldRefId = this.RefId;

            // Odd indexes hold merged idents; for example, with pairs [A(RefId 5), B(RefId 9)] and
            // this RefId 9, the manager's ident with RefId 5 is returned.
            for (int index = 1; index < mergedIdentList.Count; index = index + 2)
            {
                if (mergedIdentList[index].RefId == oldRefId)
                {
                    return (IIdent)BaseIdentManagerPrivate.Get(mergedIdentList[index - 1].RefId);
                }
            }
            return this;
        }

        /// <summary>
        /// Checks the added and deleted xrefLocations if there are some path locations in it
        /// If yes we have to update the path counter within th SymbolinfoStrings Ident.
        /// </summary>
        public virtual void CheckForSymbolInfoPathCrossRefAndUpdateCounter(CrossRefLocation? oldCrossRef, CrossRefLocation? newCrossRef)
        {
            //Empty implementation
        }

        /// <summary>
        /// Returns the symbolic dictionary key. This key can be also used as key for hash dictionaries.
        /// 
        /// Consider: The key is memory intense!!!
        /// </summary>
        public ISymbolicDictionaryKey GetSymbolicDictionaryKeyPrivate()
        {
            // Builds a new key on every call instead of returning the stored key.
            return BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(this);
        }

        public void EnsureNotInReadOnlyMode()
        {
            // Requires a manager; the read-only decision belongs to it.
            if (m_IdentManager.CheckIfReadOnlyModeIsActive())
            {
                throw new InvalidIdentAccessException("The current access to the Ident is not allowed in ReadOnlyMode");
            }
        }

        internal void EnsureCanAccessIdent()
        {
        }

        protected void CheckCanChangeIdent_OtherwiseThrow()
        {
            // The permission check applies only when the manager is the concrete workflow
            // IdentManager; any other manager allows the change.
            if (!(BaseIdentManagerPrivate is Workflow.IdentManager identManager))
            {
                return;
            }

            if (identManager.CanChangeIdent(this)) return;
            throw new Workflow.Interfaces.InvalidIdentManagerAccessException(
                "No transaction active on persistent ident: " + Display + ", type=" + GetType().Name);
        }

        protected virtual IIdent CreateMergeIdent()
        {
            // Builds a replacement from the first location, the name and the scope, so at least
            // one location must exist.
            return ((IdentFactory.IdentFactory)((IIdentManagerExternal)BaseIdentManagerPrivate).IdentFactory).Impl.CreateIdentInternal(Locations.First(),
                Name, Scope);
        }

        protected bool FakeMerge(IList<IIdent> mergedIdentList)
        {
            ((IIdentAdministrationFacade)IdentDictionaryFacade).Remove(this);

            // The replacement is created inside a manager transaction; this ident stays out of the
            // dictionary facade during creation.
            using (IdentManagerPrivate.Transaction())
            {
                if (CreateMergeIdent() is Ident mergeIdent)
                {
                    // Registers the first location for the new ident before merging this one into
                    // it without deleting it and without allowing ident removal.
                    IdentManagerPrivate.ExternalXRefLocationManager.AddLocation(mergeIdent, Locations.First());
                    mergeIdent.MergeIdent(this, mergedIdentList, false, false);
                    // The replacement's working state is set to its persisted state, so its own
                    // adapt does not register a state change.
                    mergeIdent.TempIdentState = mergeIdent.IdentState;

                    return true;
                }
            }

            ((IIdentAdministrationFacade)IdentDictionaryFacade).Add(this);
            // When no Ident was created, this ident goes back into the dictionary and adapting
            // continues normally.
            return false;
        }

        protected void AddToIdentList(IList<IIdent> identList)
        {
            // Keeps the list free of duplicates, since Adapt may add the same ident more than
            // once.
            if (identList.Contains(this))
            {
                return;
            }
            identList.Add(this);
        }

        protected void CheckForLinkToTemporaryIdent(int refId)
        {
            // Persistent idents may not point at a negative, temporary RefId; temporary idents
            // may.
            if (!IsTemporaryIdent && refId < 0)
                throw new IdentException("This persistent ident can not link to a temporary ident.");
        }

        protected void SetPersistentState(IdentStates identState)
        {
            // Unknown is ignored; any other state is combined with the current one and Unused is
            // cleared, so Unused plus Missing gives Missing.
            if (identState == IdentStates.Unknown) return;
            IdentState = (IdentState | identState) & ~IdentStates.Unused;
        }

        protected void ResetPersistentState(IdentStates identState)
        {
            // When no bit is left, the state falls back to Unused; for example, clearing Missing
            // from Missing yields Unused.
            IdentState &= ~identState;
            if (IdentState == IdentStates.Unknown) IdentState = IdentStates.Unused;
        }

        /// <summary>
        /// Can be used to invalidate an ident, because the Ident is out of sync. 
        /// </summary>
        protected bool IsLifeTimeIdValid()
        {
            // Compares with the id captured in SetIdentManager; once the manager's id changes,
            // IsDeleted reports true.
            return BaseIdentManagerPrivate.IdentLifeTimeId == m_IdentLifeTimeId;
        }

        private bool IsValidBase()
        {
            // True for any state with the Unused bit, or for exactly Changed.
            return ((IdentState & IdentStates.Unused) == IdentStates.Unused) ||
                   (IdentState == IdentStates.Changed);
        }

        public void CleanLocations()
        {
            EnsureNotInReadOnlyMode();
            if (IsTemporaryIdent) return;
            // Delegates to the NetId/UId overload with fixed arguments; temporary idents are
            // skipped before that.
            DeleteLocation(0, 5);
        }
        #endregion //IIdent member 

        #region IIdentDisplay

        /// <summary>
        /// Default implementation for IIdent
        /// </summary>
        /// <returns>a simple display string without quotes</returns>
        string IIdent.Display()
        {
            return Display;
        }

        string IIdentDisplay.GetDisplay()
        {
            return Display;
        }

        string IIdentDisplay.GetLegacyDisplay()
        {
            // The legacy display uses the classic strategy with attributes and no quotes.
            return GetDisplay(IdentDisplayStringStrategies.ClassicWithAttributesNoQuotes);
        }

        string IIdentDisplay.GetFullyQualifiedName(bool withGlobalIdentifier)
        {
            // The flag chooses between two fully qualified strategies.
            return withGlobalIdentifier
                ? GetDisplay(IdentDisplayStringStrategies.FullQualifiedLegacyWithGlobalIdentifier)
                : GetDisplay(IdentDisplayStringStrategies.FullyQualifiedClassic);
        }
        #endregion

        #region IIdentDependencyInfo

        /// <summary>
        /// Counts by enumerating the cached locations, with 0 when there is no sequence.
        /// </summary>
        public int NumLocations => Locations?.Count() ?? 0;

        public IEnumerable<IIdent> GetIdentsDependingOnThisIdent()
        {
            // Deferred: each RefId is resolved through the manager when the result is enumerated,
            // not when this method returns.
            return IdentRefIDs_ThatAreDependendOn_ThisIdent.Select(refId => m_IdentManager.Get(refId));
        }

        public IEnumerable<IIdent> GetIdentsThisIdentUsesAsDirectDependency()
        {
            // Asks for direct dependencies only, with index idents excluded.
            return GetIdents_ThisIdent_DependsOn(false);
        }

        public virtual IEnumerable<IIdent> GetIdentsThisIdentUsesAsIndexDependency()
        {
            return Enumerable.Empty<IIdent>();
        }

        public IBaseIdentManager BaseIdentManager => BaseIdentManagerPrivate;

        public void SetIdentManager(IBaseIdentManager mgr)
        {
            // The same instance may be set again, which refreshes the lifetime id; a different
            // instance is rejected.
            if (m_IdentManager != null && !ReferenceEquals(m_IdentManager, mgr))
            {
                throw new IdentManagerException("cannot reset IdentManager instance once set.");
            }

            m_IdentManager = (IBaseIdentManagerPrivate)mgr;
            // Capturing the lifetime id here is what IsLifeTimeIdValid compares against later.
            m_IdentLifeTimeId = ((IBaseIdentManagerPrivate)mgr).IdentLifeTimeId;
            var visitor = new IdentInitializationVisitor(m_IdentManager.WorkingContext, m_IdentManager.Context);
            // Every call, including a repeated one, runs the initialization visitor over this
            // ident.
            Accept(visitor);
        }

        public StorageIdentifier StorageIdentifier => IdentData.StorageId;

        public TempIdentData IdentData => m_IdentData;

        public ICoreObject GetTarget()
        {
            // Reads through the manager's external context, so it needs SetIdentManager to have
            // run.
            return m_IdentManager.ExternalContext.ContextObject.GetTarget();
        }

        public IdentBusinessLogics IdentBl { get; set; }

        public void SetDeletedState(bool isDeleted)
        {
            IsDeleted = isDeleted;
        }

        public void TriggerAdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // Runs AdaptInternal directly, without Adapt's checked-flag guard or its state and
            // change handling.
            AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);
        }

        /// <summary>
        /// Live query on the external manager, unlike PersistentXRefLocations, which returns the
        /// record's cached copy.
        /// </summary>
        public IEnumerable<CrossRefLocation> PersistentLocations => ((IIdentCompatibleXRefLocationManagerInternal)ExternalXRefManager).GetPersistentLocations(this);
        #endregion
    }
}
