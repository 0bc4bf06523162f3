/*
 * Keeps the persistent idents of one block-like core object and handles their creation, deletion,
 * merging, checking, adapting and cross-reference locations. At Init the ident dictionary is
 * loaded from the storage manager and each ident's locations are copied into an external
 * cross-reference location manager; undo, read and write notification managers are then set up.
 * Many changes run inside Transaction(), which also opens a cross-reference data-source
 * transaction and commits both when the outermost scope is disposed. Check methods return
 * IdentCheckResult lists, and AdaptIdents takes such a list, collects survivor/obsolete pairs,
 * compresses them, raises merge and change events, then deletes the obsolete idents. Registration
 * cookies decide when write notifications are enabled or disabled, and removing the last cookie
 * releases the event, notification, factory and storage structures.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.BusinessLogic;

using Siemens.Welrator.PlcLanguages.Alarms.VTypeLib;
using Siemens.Welrator.PlcLanguages.Alarms.Interfaces;

using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInternal.Core;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Services;


using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using CrossRefLocation = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation;
using xRefLocationManager = Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.DataTypeChecking;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOL.Rename.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.Transaction;
using Siemens.Welrator.Lang.ConditionalCompile.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Constituents;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Naming;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager;
using Siemens.Welrator.Lang.CrossReference;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Ownership;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Read;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.MC7plus.Core.Platform.Block.ICoreObject;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Rename;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOL.Constituents.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.ConditionalCompile.ICoreObject;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces.Internals.Managers.SubManager;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Decoration;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Notification;
using System.Globalization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.Services;
using Siemens.Welrator.PlcLanguages.SharedServices;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using GlobalContext = Siemens.Welrator.PlcLanguages.PLInternal.GlobalContext;
using OperationContext = Siemens.Welrator.PlcLanguages.PLInternal.OperationContext;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    /// <summary>
    /// This class contains different Idents and can Add, Remove, Move and Update them.
    /// Also idents can be created and XRef-Locations can be written
    /// </summary>
    internal class IdentManager :
        CompileIdentManager,
        IIdentManagerPrivate,
        IIdentManagerTypeLibrary,
        IExtendedNotificationHandling,
        IExternalXRefLocationManagerSupport,
        IIdentManager
    {
        /// <summary>
        /// Filled on first use by the SymbolProvider property. InitStorageManager wraps it in an
        /// IdentSymbolUpdate, and the rename handler from GetService gets it too.
        /// </summary>
        IIdentSymbolProviderPrivate m_SymbolProvider;

        // Internal events
        private IdentManagerEvents        m_IdentManagerEvents = null;
        /// <summary>
        /// Created in Init as a CollectingIdentEventDispatcher and set to null when the last
        /// registration is removed. OnIdentDeleted and SendAdaptionEvents append their own per-call
        /// dispatchers to it; UpdateOffsets, AdaptIdentVersion and
        /// PostProcessFindIdentAndAddLocation add events to it directly.
        /// </summary>
        private IIdentEventDispatcher     m_ActiveEventDispatcher = null;
        /// <summary>
        /// Created in Init together with the other dispatchers and cleared with them in UnRegister.
        /// </summary>
        private IIdentEventDispatcherForRead m_ReadEventDispatcher = null;      //Used for filling internal sturctures or for "light" read events

        /// <summary>
        /// OnIdentDeleted reads this gate before it appends collected events to the active
        /// dispatcher. It starts as true and is cleared only for the scope returned by
        /// TemporarySuspendSendingEvents.
        /// </summary>
        private bool m_SendIdentEvents = true;

        /// <summary>
        /// Write notification manager. EnableNotificationSending creates it once,
        /// EnableNotifications subscribes it when first needed, and DisposeWriteNotifications sets
        /// it to null unless asked to keep it. UnRegister and TryUnloadExternalNotificationHandling
        /// skip their notification steps while it is null.
        /// </summary>
        private NotificationManager m_NotificationManager = null;
        /// <summary>
        /// While this manager reports PerformingUndo, CanChangeIdent allows changes and Transaction
        /// refuses to open. EnableUndo sets it to a real local manager or to the null-object
        /// instance, depending on whether a notification service and container object exist.
        /// </summary>
        private ILocalUndoNotificationManager m_UndoNotificationManager = null;
        /// <summary>
        /// Set by EnableReadNotifications to a ReadNotificationManager built around the handler's
        /// OnRead callback, or to the null-object instance when no notification service or
        /// container is available.
        /// </summary>
        private IReadNotificationManager m_ReadNotificationManager = null;

        // Import and Export
        private IIdentManagerExportImportInternal m_XmlExportImport = null;      //class - which exports an import the information from or to the xml-file

        // Check framework
        private ICheckConsequenceService m_CheckConsequenceService= null;

        /// <summary>
        /// transaction handling
        /// </summary>
        private PEDictionary<int , IIdent> m_MergedIdentsDuringAdapt = null;
        /// <summary>
        /// Non-null only while a transaction is open. IsTransactionActive reads it. Transaction
        /// hands out a do-nothing disposable while it is set, so only the outermost using block
        /// commits.
        /// </summary>
        private IdentTransaction m_ActiveTransaction = null;
        /// <summary>
        /// Cross-reference data-source transaction opened together with the ident transaction.
        /// CommitTransaction disposes it before the ident transaction commits.
        /// </summary>
        private IDisposable m_ActiveXRefTransaction = null;


        /// <summary>
        /// Holds the cross-reference locations of the idents. It is created once in Init, and a
        /// second initialization throws until UnRegister or Dispose sets it back to null.
        /// </summary>
        private xRefLocationManager.IIdentCompatibleXRefLocationManager m_ExternalXRefLocationManager = null;
        /// <summary>
        /// Built on first access by the CheckAdaptNamespace property and set to null on the final
        /// UnRegister.
        /// </summary>
        private ICheckAdaptNamespace m_CheckAdaptNamespace = null;

        /// <summary>
        /// This is a delegate, not a cached value, so InternalContext calls it again on every
        /// access.
        /// </summary>
        private Func<IRequiredServices_ForBaseIdentManager> m_RequiredServices;

        /// <summary>
        /// The base class gets the same delegate. The storage manager is built right away, so
        /// Context and SymbolProvider must already be usable when the constructor runs.
        /// </summary>
        public IdentManager (ICoreObject theBlock, Func<IRequiredServices_ForBaseIdentManager> getRequiredServicesFunc) : base(theBlock, getRequiredServicesFunc)
        {
            m_RequiredServices = getRequiredServicesFunc;
            InitTransactionHandling();
            InitStorageManager();
        }

        /// <summary>
        /// Leaves no transaction open; called only from the constructor.
        /// </summary>
        private void InitTransactionHandling()
        {
            m_ActiveTransaction = null;
        }

        // ############### ############################
        // ############### Dependency Injection helpers
        // ############### ############################

        #region dependency_injection_helpers

        private IIdentSymbolProviderPrivate SymbolProvider
        {
            get
            {
                // The 'as' cast yields null when the loaded object lacks the private interface.
                // The field then stays null, and the load is tried again on the next access.
                if (m_SymbolProvider == null)
                {
                    // normally initialized at block-load, but if test framework is used with en empty instance of block, we have to deliver SymbolProvider in a lazy manne
                    m_SymbolProvider = WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.IdentSymbolProvider") as IIdentSymbolProviderPrivate;
                }
                return m_SymbolProvider;
            }
        }

        /// <summary>
        /// Created with this manager as its argument. BufferNamespaceOfContextObjectChange asks it
        /// whether the context object's namespace changed after a check or an adapt.
        /// </summary>
        public ICheckAdaptNamespace CheckAdaptNamespace
        {
            get
            {
                if (m_CheckAdaptNamespace == null)
                {
                    m_CheckAdaptNamespace = new CheckAdaptNamespace(this);
                }
                return m_CheckAdaptNamespace;
            }
        }

        #endregion

        #region(Deep check)

        /// <summary>
        /// Forwards to the storage manager. CheckIdentsBase reads this flag to force a deep check,
        /// and AdaptIdents reads it to choose a deep adapt.
        /// </summary>
        public override bool IsDeepCheckRequired
        {
            get { return StorageManager.IsDeepCheckRequired; }
            set { StorageManager.IsDeepCheckRequired = value; }
        }

        #endregion

        // ############### ############################
        // ############### Properties
        // ############### ############################
        #region properties

        public bool IsCompileActive
        {
            // Compile counts as active whenever IdentResources is set; nothing else is checked.
            get { return IdentResources != null; }
        }

        /// <summary>
        /// Returns the same instance as WriteNotificationManager, typed by the private notification
        /// interface. It is null before Init runs EnableNotificationSending and after the
        /// notifications are disposed.
        /// </summary>
        public IIdentLocalNotificationManagerPrivate MyNotificationManager
        {
            get { return m_NotificationManager; }
        }

        /// <summary>
        /// Null until Init. Every new IdentEventDispatcher in this class wraps this instance, and
        /// GetService returns it for INotificationServiceIdent.
        /// </summary>
        public IdentManagerEvents IdentManagerEventProvider
        {
            get { return m_IdentManagerEvents; }
        }

        /// <summary>
        /// Null before Init and after the last registration is removed.
        /// </summary>
        public IIdentEventDispatcher ActiveEventDispatcher
        {
            get { return m_ActiveEventDispatcher; }
        }

        /// <summary>
        /// Calls the required-services delegate on every access and reads InternalContext from the
        /// result.
        /// </summary>
        public IIdentManagerContextInternal InternalContext
        {
            get { return m_RequiredServices().InternalContext; }
        }

        /// <summary>
        /// Prefer TemporarySuspendSendingEvents, which restores the value when its scope ends.
        /// </summary>
        internal bool SendIdentEvents
        {
            get { return m_SendIdentEvents; }
            set { m_SendIdentEvents = value; }
        }

        /// <summary>  accessing the Eventdispatcher for filling internal structures or for "light" read events </summary>
        public IIdentEventDispatcherForRead EventDispatcherForRead
        {
            get { return m_ReadEventDispatcher; }
        }

        public bool EventDispatchingActive { get; set; }

        /// <summary>
        /// collecting Eventdispatcher only for Underlying IdentExporter
        /// </summary>
        public IIdentEventDispatcher CollectingEventDispatcher { get; private set; }

        /// <summary>
        /// Created in Init when absent and set to null on the final UnRegister. The explicit
        /// IdentFactory properties cast it to the external or internal factory interface.
        /// </summary>
        public IBaseIdentFactoryPrivate MyIdentFactory
        {
            get { return m_IdentFactory;  }
        }

        /// <summary>
        /// Loaded on first use. AddCheckResult asks it for the consequence that goes into each
        /// IdentCheckResult. A failed cast leaves the field null, so the load is tried again on the
        /// next access.
        /// </summary>
        internal ICheckConsequenceService ConsequenceService
        {
            get
            {
                if (m_CheckConsequenceService == null)
                {
                   m_CheckConsequenceService = WorkingContext.DlcManager.Load("PlcLanguages.SharedServices.CheckConsequenceService") as ICheckConsequenceService;
                }
                return m_CheckConsequenceService;
            }
        }

        /// <summary>
        /// Same field as MyNotificationManager, exposed with its concrete type.
        /// </summary>
        internal NotificationManager WriteNotificationManager
        {
            get { return m_NotificationManager; }
        }

        internal ILocalUndoNotificationManager UndoNotificationManager
        {
            get { return m_UndoNotificationManager; }
        }

        internal IReadNotificationManager ReadNotificationManager
        {
            get { return m_ReadNotificationManager; }
        }

        #endregion  (Properties)

        #region(IdentDictionary init/deinit)

        /// <summary>
        /// Destory the ident dictionary facade
        /// </summary>
        /// <remarks>
        /// TTA-Note: Assumes that the lifetimes of an DictionaryFacade instance and the full content they contain are the same
        ///                 (e.g. no partial update operations or such things). Always the full dictionary is destroyed.
        /// </remarks>
        protected override void DeInitDictionaryFacade()
        {
            // The storage manager is shut down only when the facade is an IdentDictionaryFacade or
            // a derived type; any other facade goes straight to the base teardown.
            if (IdentDictionaryFacade is IdentDictionaryFacade)
            {
                // Make sure current content of this instance is written (or deleted) on disk!!!
                StorageManager.Shutdown();
            }

            // The base teardown runs after the shutdown, so storage still sees the current content
            // when it writes or deletes it.
            base.DeInitDictionaryFacade();
        }

        #endregion (IdentDictionary init/deinit)


        #region private methods

        /// <summary>
        /// A change is allowed for a temporary ident, inside an open transaction, or while undo is
        /// running, checked in that order; otherwise the answer is false. A missing undo manager
        /// counts as "no undo in progress".
        /// </summary>
        internal bool CanChangeIdent(Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Ident i)
        {
            if ( i.IsTemporaryIdent == true ) {
                return true;
            }

            if ( IsTransactionActive == true ) {
                return true;
            }

            if ( m_UndoNotificationManager != null && m_UndoNotificationManager.PerformingUndo == true ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null location goes to the base implementation, which the existing comment says throws.
        /// Otherwise the location is added inside a transaction. For a Label whose definition check
        /// returns true, a full change event is added to the active dispatcher.
        /// </summary>
        public override void PostProcessFindIdentAndAddLocation(IIdent ident, CrossRefLocation? xRefLocation)
        {
            if ( xRefLocation.HasValue == false ) {
                base.PostProcessFindIdentAndAddLocation(ident, null);       // keep the implementation in CompileIdentManager (which then throws an exception)
                return;
            }

            // OpenTransaction throws for an unregistered or read-only manager. Inside an outer
            // transaction this scope does not commit on its own.
            using ( OpenTransaction() ) {
                // Passes false as the exchange flag, as the two-argument public AddLocation does.
                ident.AddLocation(xRefLocation.Value, false);

                if ( ident is DOLInternal.Ident.Label ) {
                    if ( ((DOLInternal.Ident.Label)ident).CheckDefinition(true) == true ) {
                        ActiveEventDispatcher.AddChangedIdent( ident, NotificationType.Compile, IdentChangeTypes.All );
                    }
                }
            }
        }

        #endregion private methods


        #region symbol information counter
            /// <summary>
            /// Increments or decrements the parent block's symbol-information counter.
            /// </summary>
            public void SetSymbolInformationCounter(BinaryCounter binaryCounter)
            {
                SetSymbolCounterOnBlock(binaryCounter, TypeOfSymbolInformation.SymbolInformationRequested);
            }

            /// <summary>
            /// Increments or decrements the parent block's symbol-information-path counter.
            /// </summary>
            public void SetSymbolInformationPathCounter(BinaryCounter binaryCounter)
            {
                SetSymbolCounterOnBlock(binaryCounter, TypeOfSymbolInformation.SymbolInformationPathRequested);
            }

            /// <summary>
            /// Adds +1 or -1 to one of two counters on the parent code block. Nothing happens when
            /// the manager has an online parent, when the global context has the DoBatchOnly flag,
            /// or when the parent is not an IPlusCodeBlock. Example: Increment on a block whose
            /// SymbolInformationRequested is 3 leaves it at 4.
            /// </summary>
            private void SetSymbolCounterOnBlock(BinaryCounter binaryCounter, TypeOfSymbolInformation typeOfCounter)
            {
                if ((this.HasOnlineParent == true) || (GlobalContext.CurrentContext.HasFlag(OperationContext.DoBatchOnly) == true))
                {
                    return;
                }

                IPlusCodeBlock plusCodeBlock = this.Parent as IPlusCodeBlock;
                if (plusCodeBlock == null)
                {
                    return;
                }

                switch (typeOfCounter)
                {
                    case TypeOfSymbolInformation.SymbolInformationRequested:
                        plusCodeBlock.SymbolInformationRequested =
                            Delta(binaryCounter) + plusCodeBlock.SymbolInformationRequested;
                        break;
                    case TypeOfSymbolInformation.SymbolInformationPathRequested:
                        plusCodeBlock.SymbolInformationPathRequested = 
                            Delta(binaryCounter) + plusCodeBlock.SymbolInformationPathRequested;
                        break;
                }

            }

            /// <summary>
            /// Maps Increment to 1 and Decrement to -1. Any other enum value throws an
            /// IdentManagerException.
            /// </summary>
            private static int Delta(BinaryCounter binaryCounter)
            {
                switch (binaryCounter)
                {
                    case BinaryCounter.Increment:
                        return 1;

                    case BinaryCounter.Decrement:
                        return -1;

                    default:
                        throw new IdentManagerException("BinaryCounter with more than 2 states.");
                }
            }

        #endregion (symbol information counter)


        #region(ITransactionHandling  Implementation)

        /// <summary>
        /// Throws in read-only mode and during undo. A nested call gets a no-op disposable, so only
        /// the outer owner commits. Otherwise a new IdentTransaction is recorded, the
        /// cross-reference data source is loaded (loading throws if it fails), and its transaction
        /// is opened. The returned disposable runs CommitTransaction.
        /// </summary>
        public override IDisposable Transaction()
        {
            this.EnsureNotInReadOnlyMode();

            if ( m_UndoNotificationManager != null && m_UndoNotificationManager.PerformingUndo == true ) {
                throw new InvalidOperationException("Cannot open transaction inside an Undo operation: ");
            }

            if ( m_ActiveTransaction != null) {
                // Should not be a bug if transactions are nested (but not encouraged)
                return OnDispose.DoNothing();
            }

            // From here on IsTransactionActive is true, and CanChangeIdent allows changes to
            // persistent idents.
            m_ActiveTransaction = new IdentTransaction(this);

            IIECPL_XRefDataSourceService dataSource = WorkingContext.DlcManager.LoadByDlcId<IIECPL_XRefDataSourceService>(DlcIds.Iecpl.CrossRef.XRefDataSource, ThrowOnError.Yes);
            // The null-conditional means a null data source simply leaves no cross-reference
            // transaction to dispose.
            m_ActiveXRefTransaction = dataSource?.GetTransaction();

            return OnDispose.Invoke(() => CommitTransaction());
        }

        public bool IsTransactionActive
        {
            get { return m_ActiveTransaction != null; }
        }

        /// <summary>
        /// The cross-reference transaction is disposed first. The ident field is cleared before
        /// Commit runs, so code called from Commit sees no active transaction, and a Transaction()
        /// call made there opens a fresh transaction instead of getting a no-op.
        /// </summary>
        private void CommitTransaction()
        {
            m_ActiveXRefTransaction?.Dispose();
            m_ActiveXRefTransaction = null;

            IdentTransaction transact = m_ActiveTransaction;
            m_ActiveTransaction = null;

            transact.Commit();
        }

#endregion (ITransactionHandling)

#region(IIdentManagerFrame  Implementation)

#region(Get Ident(or Identname) by ... )

        /// <summary>
        /// Returns the version specific Instruction with given GUIDs
        /// </summary>
        /// <param name="libraryObjectId">GUID of the Library object to be searched</param>
        /// <param name="versionId">GUID of the Version to be searched</param>
        /// <returns>The found BasicInstruction as IInstruction</returns>
        public IInstruction GetInstruction(Guid libraryObjectId, Guid versionId)
        {
            // Linear scan of the persistent instruction idents. The first one whose library object
            // GUID and version GUID both match is returned; null if none match.
            foreach (IInstruction baseInstruction in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IInstruction), true)) {
                if (baseInstruction.LibraryObjectId == libraryObjectId && baseInstruction.VersionId == versionId) {
                    return baseInstruction;
                }
            }
            return null;
        }
        /// <summary>
        /// Retunrs the ident identified by name and scope.
        /// In a lot of cases the ident name do not distinguishes the ident and therefore more
        /// information are neded to identifie the ident in IdentManager.
        /// Therefore the scope is used to identifie the ident.
        /// </summary>
        public IIdent GetBasicIdentByName(string name, OperandScope scope)
        {
            // Both names are lowercased with the invariant culture, so the match ignores case. An
            // ident with scope ENone matches any requested scope, and the first match in
            // enumeration order wins. Null entries are skipped, but the name argument must not be
            // null.
            foreach ( Ident baseIdent in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IIdent), false) )
            {
                if ((baseIdent != null) &&
                    (baseIdent.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))) {
                    if ((baseIdent.Scope == OperandScope.ENone) ||
                        (baseIdent.Scope == scope)) {
                        return baseIdent;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Returns the ident of given type and given name
        /// </summary>
        /// <param name="identType">type of the ident to search</param>
        /// <param name="name">name of the ident to search</param>
        /// <returns>The found ident</returns>
        public IIdent GetIdentOfTypeByName(Type identType, string name)
        {
            // Same case-insensitive name match, without scope filtering; the first match in
            // enumeration order is returned. The foreach casts each entry to Ident.
            foreach ( Ident curr in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(identType, true) )
            {
                if (curr.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture)) {
                    return curr;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the first persistent simple access whose tag's core object equals linkedTag and
        /// whose access modifier and simple-access modifier both match. Idents with no tag drop out
        /// through the null-conditional chain. With no match, the base search runs.
        /// </summary>
        public override ISimpleAccess FindSimpleAccessByLinkedTag (ICoreObject linkedTag, AccessModifier accessModifier, SimpleAccessModifier simpleAccessModifier)
        {
            foreach ( ISimpleAccess ident in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ISimpleAccess), false) ) {
                var blTag = ident.TagBL;
                var iCore = blTag?.GetCoreObject();
                // The cast assumes each enumerated simple access also implements ISimaticStorage.
                if ( iCore?.Equals(linkedTag) == true && ((ISimaticStorage)ident).AccessModifier == accessModifier && ident.SimAccModifier == simpleAccessModifier ) {
                    return ident;
                }
            }
            return base.FindSimpleAccessByLinkedTag(linkedTag, accessModifier, simpleAccessModifier);
        }


        /// <summary>
        /// The foreach casts each element to InterfaceAccess, so the input must hold only
        /// InterfaceAccess instances; nulls are skipped. An ident matches when its AbsOffset plus
        /// RelOffset equals absOffset and the offset is valid. It also needs a matching bit size or
        /// a byte-bool BOOL queried with 8 bits, a matching area and modifier, a HasIndex other
        /// than SearchTaInfo, and a matching type class unless swType is VOID. Its member must be
        /// absent or a simple navigator. Example: AbsOffset 10 plus RelOffset 2 matches absOffset
        /// 12.
        /// </summary>
        internal static IEnumerable<InterfaceAccess> FindInterfaceAccess(IEnumerable<IIdent> idents, uint absOffset, Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.IImType swType, uint bitSize, ParameterArea parameterArea, AccessModifier modifier)
        {
            IList<InterfaceAccess> tTags = new List<InterfaceAccess>();
            foreach ( InterfaceAccess iacc in idents )
            {
                if ( iacc != null && iacc.AbsOffset + iacc.RelOffset == absOffset && iacc.HasValidOffset() )                                   //AbsOffset !=-1
                {
                    if ( iacc.BitSize == bitSize || (iacc.IsByteBool && iacc.Type.TypeClass == TypeClass.TYPE_BOOL && bitSize == 8 ) )         //8 for iboolAddress
                    {
                        if ( iacc.AccessedArea == parameterArea && iacc.AccessModifier == modifier && iacc.HasIndex != HasIndex.SearchTaInfo )
                        {
                            if ( swType.TypeClass == TypeClass.TYPE_VOID || iacc.Type.TypeClass == swType.TypeClass )
                            {
                                IMember member = iacc.GetMember();
                                if ( member == null || IdentManagerInternalHelper.IsSimpleMemberNavigator( member ) )
                                {
                                    tTags.Add( iacc );
                                }
                            }
                        }
                    }
                }
            }
            return tTags;
        }

        /// <summary>
        /// For a non-temp search, the block interface infos come straight from the persistent
        /// dictionary; a temp search is left to the base class.
        /// </summary>
        internal override IEnumerable<IIdent> GetEnumeratorForFindBlockInterfaceInfo(bool searchForTemp)
        {
            if (searchForTemp == false)
            {
                return IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IBlockInterfaceInfo), false);
            }

            return base.GetEnumeratorForFindBlockInterfaceInfo(searchForTemp);
        }




#endregion

        /// <summary>
        /// Runs in a transaction: it first decrements the path counters for each of the ident's
        /// locations, then buffers the ident for deletion in storage, then removes it from the
        /// dictionary and the location manager through OnIdentDeleted. The counter update runs
        /// first, while the ident is still registered. When causedByInternalMerge is true, no
        /// destruction events are raised.
        /// </summary>
        public void DeleteIdent(IIdent identToDelete, bool causedByInternalMerge)
        {
            using ( Transaction() ) {
                DecrementSymbolInformationPathCounterForDeletedIdent(identToDelete as IInterfaceAccessPrivate);

                m_StorageManager.BufferIdentForDeletion(identToDelete);

                OnIdentDeleted( 
                    notificationType:       NotificationType.Compile, 
                    objects:                new List<IIdent>() { identToDelete }, 
                    causedByInternalMerge:  causedByInternalMerge
                    );
            }
        }


        /// <summary>
        /// Does nothing for an ident that is not an interface access or that has no locations.
        /// Otherwise the ident's own counter check runs for each location, with null as the second
        /// argument.
        /// </summary>
        private void DecrementSymbolInformationPathCounterForDeletedIdent(IInterfaceAccessPrivate interfaceAccess)
        {
            if (interfaceAccess?.Locations == null)
            {
                return;
            }

            foreach (CrossRefLocation location in interfaceAccess.Locations)
            {
                interfaceAccess.CheckForSymbolInfoPathCrossRefAndUpdateCounter(location, null);
            }
        }


#region(Check & Adapt)

        /// <summary>
        /// Checks the readonly flag on all idents.
        /// </summary>
        /// <returns>List of all Idents with reeadonly flag</returns>
        public IList<IdentCheckResult> CheckIdentsOnReadOnly()
        {
            // Uses the read-only mode, which reports only idents whose state changed or which were
            // modified during the check.
            return CheckIdentsBase(IdentCheckTypes.PlFrameOnReadOnly, false);
        }

        /// <summary>
        /// Check all Idents.
        /// For onlineAccessible, mappingRequired and isAssignedMandatory FilterInfo must be used.
        /// </summary>
        /// <returns>List of changed idents</returns>
        private IList<IdentCheckResult> CheckIdentsBase(IdentCheckTypes checkType, bool deepCheck = false)
        {
            // Only PlFrameOnReadOnly sets this. It then jumps to the shared PlFrameCheck/MakeCheck
            // branch with goto, so all three types run the same loop.
            bool showChangedIdentsOnly = false;
            switch (checkType)
            {
                case IdentCheckTypes.PlFrameOnReadOnly:
                {
                    showChangedIdentsOnly = true;  
                    goto case IdentCheckTypes.PlFrameCheck;
                }
                case IdentCheckTypes.PlFrameCheck:
                case IdentCheckTypes.MakeCheck:
                {
                    // A pending deep-check requirement turns a frame or make check into a deep
                    // check, whatever the caller passed. It also allows the required flag to be
                    // reset within this transaction.
                    if (IsDeepCheckRequired)
                    {
                        // TTA-Note: The compiler is not checking all parts of the 
                        // block (text, statements, variable declarations, ...)
                        // after deep check is required (e.g. after loading of
                        // a not availible library).
                        // Maybe, in future the compile/ check logic is changed in context
                        // with content of ident manager, but for now the accepted
                        // solution is for deep check required during make/ check.
                        deepCheck = true;
                        CanDeepCheckRequiredFlagBeResetInThisTransaction = true;
                    }

                    // Filled by CheckSingleIdent through AddCheckResult and returned as-is; it is
                    // empty when no ident qualifies.
                    List<IdentCheckResult> invalidIdents = new List<IdentCheckResult>();

                    foreach ( Ident currIdent in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(true) ) 
                    {
                        CheckSingleIdent(currIdent, invalidIdents, showChangedIdentsOnly, deepCheck);
                    }

                    return invalidIdents;
                }
                default:
                    // Any other check type throws, naming this method and the value it received.
                    throw (new InvalidOperationException(
                        String.Format("{0} called with unknown IdentCheckTypes={1}", 
                        nameof(CheckIdentsBase), 
                        checkType ) ));
            }
        }

        /// <summary>
        /// Returns "&lt;NONE&gt;" for null, empty or whitespace-only input; any other string is
        /// returned unchanged.
        /// </summary>
        internal static string NONE_WhenEmpty(string s)
        {

            return string.IsNullOrEmpty(s) || string.IsNullOrWhiteSpace(s) ? "<NONE>" : s;
        }


        /// <summary>
        /// Runs Check on one ident and decides whether to report it. In read-only mode, an ident is
        /// reported when its temporary state differs from its state before the check, or when it
        /// was modified at all.
        /// </summary>
        private void CheckSingleIdent(Ident ident, IList<IdentCheckResult> invalidIdents,
            bool showChangedIdentsOnly, bool checkDeep = false)
        {
            // This snapshot must be taken before Check, because both branches below compare the
            // temporary state produced by Check with it.
            IdentStates identState = ident.IdentState;
            ident.Check(checkDeep, true);

            if (showChangedIdentsOnly == true)
            {
                if (ident.TempIdentState != identState || ident.IdentModifiedState != IdentModified.notModified)
                {
                    AddCheckResult(invalidIdents, ident);
                }
            }
            else
            {
                // Outside read-only mode, an ident is reported when its temporary state is not
                // OK, when its temporary state differs from its state before the check, or when
                // it was modified in some way other than notModifiedButFullPageBreakRemoved.
                if (
                 ident.TempIdentState != IdentStates.OK ||
                 ident.TempIdentState != identState ||
                 ((ident.IdentModifiedState != IdentModified.notModified) &&
                  ((ulong)ident.IdentModifiedState != (ulong)IdentModified.notModifiedButFullPageBreakRemoved))
                    )
                {
                    AddCheckResult(invalidIdents, ident);
                }
            }
        }

        public void MergeIdents(IIdent superIdent, int obsoleteIdentRefId )
        {
            // Get also finds idents parked during the current adapt, so a RefId merged earlier in
            // the same adapt still resolves. The obsolete ident is deleted after the merge.
            IIdent obsoleteIdent = this.Get(obsoleteIdentRefId);
            MergeIdents(superIdent, obsoleteIdent, true);
        }
        /// <summary>
        /// Merge two idents with same type, same dependency behavior (meaning: adding or updating dependant idents)
        /// and same dependency idents (to find in local idents). Adaptation of dependency (child) idents will be done in advance.
        /// </summary>
        public void MergeIdents(IIdent superIdent, IIdent obsoleteIdent, bool deleteObsoleteIdent = true)
        {
            // Returns without changes when the obsolete ident is not an Ident, when superIdent is
            // null, or when both have the same RefId. Otherwise the idents that depend on the
            // obsolete one are re-pointed to superIdent, which must be an Ident, and its
            // persistent cross-reference locations are copied over. It is then either deleted as
            // an internal merge, with no destruction events, or parked so Get still resolves its
            // RefId.
            Ident obsoleteIdentTyped = obsoleteIdent as Ident;

            if ( obsoleteIdentTyped == null || superIdent == null )
            {
                return;
            }

            // do not merge identical idents, otherwise they are lost
            if ( obsoleteIdentTyped.RefId == superIdent.RefId )
            {
                return;
            }

            // adapt dependencies in identity
            foreach ( int depIdent in obsoleteIdentTyped.IdentRefIDs_ThatAreDependendOn_ThisIdent )
            {
                ((Ident)superIdent).AddInternalReference( depIdent );
            }
            // Must follow the loop above, so superIdent already holds the dependent references
            // when the obsolete ident's references are switched to superIdent's RefId.
            obsoleteIdentTyped.UpdateReferences( superIdent.RefId );        // exchnage all references to obsoleteIdent in dependIdents with superIdent

            // adapt XReferences of ident
            foreach ( CrossRefLocation crossRefLocation in ((xRefLocationManager.IIdentCompatibleXRefLocationManagerInternal)ExternalXRefLocationManager).GetPersistentLocations(obsoleteIdentTyped) )
            {
                superIdent.AddLocation(crossRefLocation);
            }

            // Deleting passes causedByInternalMerge true, so OnIdentDeleted raises no destruction
            // events for it.
            if ( deleteObsoleteIdent == true ) {
                // obsolete idents can get deleted finally, their information is merged (but not lost completly)
                DeleteIdent(obsoleteIdentTyped, true);
            }
            else {
                // Only the first ident parked under a RefId is stored; later idents with the same
                // RefId are not added. The dictionary exists only after Init.
                if ( m_MergedIdentsDuringAdapt.ContainsKey( obsoleteIdentTyped.RefId ) == false ) {
                    m_MergedIdentsDuringAdapt.Add(obsoleteIdentTyped.RefId, obsoleteIdentTyped);    // last ident taken, if one is taken several times
                }
                // A parked ident stays reachable through Get but no longer contributes
                // cross-reference locations.
                ExternalXRefLocationManager.RemoveIdent( obsoleteIdentTyped );
            }
        }

        /// <summary>
        /// compress the given list => remove entries A->B, B->A and replace entries A->B, A->B, B->B by A->A, A->A, A->A
        /// input always pairs of A->B in the given order (from_1 -> to_1, from_2 -> to_2 ...)
        ///
        /// object mergedIdentList is reworked and compressed (remove A->B, A->B, B->B)
        /// </summary>
        public void CompressMergedIdentList(IList<IIdent> mergedIdentList)
        {
            // The list holds pairs at positions (0,1), (2,3) and so on. It is rewritten in place
            // in two passes.
            int i;

            // remove all A->A
            for ( i=0 ; i<mergedIdentList.Count - 2 ; ) {
                int toRefIdOfIdent_i = mergedIdentList[i+1].RefId;
                int fromRefIdOfIdent_j = mergedIdentList[i+3].RefId;

                if ( toRefIdOfIdent_i == fromRefIdOfIdent_j ) {
                    mergedIdentList.RemoveAt(i);
                    mergedIdentList.RemoveAt(i);
                }
                else {
                    i+=2;
                }
            }

            // compress all A->B, X->A
            IDictionary<int, List<int>> toRefIds = new PEDictionary<int, List<int>>();
            // Second pass: toRefIds maps a RefId to the indexes of first-of-pair entries holding
            // that ident. If a pair's second entry matches such a RefId, those earlier first
            // entries are replaced by this pair's first entry and re-indexed under its RefId.
            // Example: [A,Q,B,A] becomes [B,Q,B,A], and the map ends as {B:[0,2]}. An odd-length
            // list makes i+1 go out of range.
            for ( i=0 ; i<mergedIdentList.Count ; i+=2) {
                IIdent fromIdent = mergedIdentList[i];
                int toRefId = mergedIdentList[i+1].RefId;

                if ( toRefIds.ContainsKey(toRefId) == true ) {
                    // A->B is going to be changed to A->A
                    foreach ( int index in toRefIds[toRefId] ) {
                        mergedIdentList[index] = fromIdent;   // change X->A to X->A in list

                        // set backReference toRefIds list
                        if ( toRefIds.ContainsKey(fromIdent.RefId) == false ) {
                            toRefIds.Add(fromIdent.RefId, new List<int>());
                        }
                        toRefIds[fromIdent.RefId].Add(index);
                    }
                   toRefIds[fromIdent.RefId].Add(i);      // add A->B as A->A
                   toRefIds.Remove(toRefId);

                }
                else {
                    // set backReference in toRefIds list
                    if ( toRefIds.ContainsKey(mergedIdentList[i].RefId) == false ) {
                        toRefIds.Add(mergedIdentList[i].RefId, new List<int>());
                    }
                    toRefIds[mergedIdentList[i].RefId].Add(i);

                }
            }
        }


#endregion (Check & Adapt)

#region (used by INTEL implementation)

        #region (notification)
        /// <summary>
        /// Runs only while no write notification manager exists. It creates the notification
        /// handler, subscribes read notifications with the handler's OnRead callback, and builds
        /// the write manager from the context object, target, handler, global manager and two
        /// context flags. It does not subscribe the write manager; EnableNotifications does that.
        /// </summary>
        private void EnableNotificationSending()
        {
            if (m_NotificationManager == null)
            {
                m_IdentNotificationHandler = new IdentNotificationHandler(this);

                EnableReadNotifications(m_IdentNotificationHandler.OnRead);

                IGlobalNotificationManager globalNotificationManager = (IGlobalNotificationManager)m_WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.GlobalNotificationManager");
                m_NotificationManager = new NotificationManager(
                    ExternalContext.ContextObject,
                    Target,
                    m_IdentNotificationHandler,
                    globalNotificationManager,
                    this.Context.IsLocalBlockInterfaceAccessSupported,
                    this.Context.Target?.IsScopeNotOffline == true
                );
            }
        }

        /// <summary>
        /// Does nothing when the environment is not ready, when there is no eventing cookie, or
        /// while any event-stopper cookie exists. With no stoppers, an already subscribed manager
        /// is only re-enabled; otherwise a subscription provider is built, then subscription and
        /// enabling happen in that order. Example: counts (2,1) change nothing, and (2,0) turns
        /// notifications on.
        /// </summary>
        internal void EnableNotifications(int eventingCookieCount, int eventStopperCookieCount)
        {
            if (EnvironmentIsNotReadyForNotifications() == true)
            {
                return;
            }

            if (eventingCookieCount == 0)
            {
                return;
            }

            if (eventStopperCookieCount == 0)
            {
                if (m_NotificationManager.IsSubscribed)
                {
                    m_NotificationManager.EnableNotifications();
                    return;
                }

                NotificationSubscriptionServiceProvider clientSubscriptionProvider = new NotificationSubscriptionServiceProvider(
                    WorkingContext, 
                    IdentContainerCoreObject.Persistence, 
                    this.Context.Block,
                    this.Context.Target.TargetCoreObject,
                    Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance
                    );

                m_NotificationManager.Subscribe(clientSubscriptionProvider);
                m_NotificationManager.EnableNotifications();
            }
        }

        /// <summary>
        /// Does nothing when the environment is not ready. The undo manager is created once, as a
        /// null object when the notification service or container is missing, but Subscribe runs on
        /// every call. After subscribing, all XML parts of storage are loaded.
        /// </summary>
        private void EnableUndo()
        {
            if (EnvironmentIsNotReadyForNotifications() == true)
            {
                return;
            }

            if (m_UndoNotificationManager == null)
            {
                INotificationService notificationService = GetNotificationService();

                Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo.IdentNotificationHandler_ForUndo undoHandler = new Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo.IdentNotificationHandler_ForUndo(this);

                IGlobalNotificationManager globalNotificationManager = (IGlobalNotificationManager)m_WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.GlobalNotificationManager");
                m_UndoNotificationManager = (notificationService != null && IdentContainerCoreObject != null)
                                            ? (ILocalUndoNotificationManager)new Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo.LocalUndoNotificationManager(undoHandler, IdentContainerCoreObject, globalNotificationManager)
                                            : Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo.NullLocalUndoNotificationManager.Instance;
            }

            m_UndoNotificationManager.Subscribe();

            m_StorageManager.EnsureDataIsLoaded_OfAllXmlParts();
        }

        /// <summary>
        /// Does nothing when the environment is not ready. The manager is created on the first call
        /// only, so a later call with a different handler keeps the first one, while Subscribe runs
        /// on every call.
        /// </summary>
        private void EnableReadNotifications(Action readEventHandler)
        {
            if (EnvironmentIsNotReadyForNotifications() == true)
            {
                return;
            }

            if (m_ReadNotificationManager == null)
            {
                INotificationService notificationService = GetNotificationService();

                m_ReadNotificationManager = (notificationService != null && IdentContainerCoreObject != null)
                    ? (IReadNotificationManager)new ReadNotificationManager(notificationService, readEventHandler, ExternalContext.ContextObject, IdentContainerCoreObject)
                    : NullReadNotificationManager.Instance;
            }

            m_ReadNotificationManager.Subscribe();
        }

        /// <summary>
        /// True when there is no target, when the target context is read-only, when no context
        /// object is set, or when the context is not valid; otherwise false.
        /// </summary>
        private bool EnvironmentIsNotReadyForNotifications()
        {
            // Offline or Simulation
            if (Target == null || Target.Context.IsReadOnly)
            {
                return true;
            }

            // Is not initialized yet, or context is not valid anymore
            if (ExternalContext.ContextObject == null || !this.Context.IsValid())
            {
                return true;
            }

            return false;
        }

        private INotificationService GetNotificationService()
        {
            // The cast yields null when persistence returns no service, and throws if the service
            // has another type.
            return (INotificationService)IdentContainerCoreObject.Persistence.GetService(typeof(INotificationService));
        }

        /// <summary>
        /// Only disables; the subscription stays in place, so EnableNotifications with zero
        /// stoppers later just re-enables it.
        /// </summary>
        internal void DisableNotifications()
        {
            if ( m_NotificationManager != null ) {
                m_NotificationManager.DisableNotifications();
            }
        }

        /// <summary>
        /// Unsubscribes when subscribed. With resetNotificationManager false the instance is kept,
        /// as TryUnloadExternalNotificationHandling does, so a later EnableNotifications
        /// resubscribes the same manager.
        /// </summary>
        private void DisposeWriteNotifications(bool resetNotificationManager = true)
        {
            if (m_NotificationManager == null)
            {
                return;
            }

            if (m_NotificationManager.IsSubscribed)
            {
                m_NotificationManager.UnSubscribe();
            }

            if (resetNotificationManager)
            {
                m_NotificationManager = null;
            }
        }

        /// <summary>
        /// The field is always set to null, so the next EnableUndo builds a new manager.
        /// </summary>
        private void DisposeUndoNotifications()
        {
            if (m_UndoNotificationManager != null)
            {
                m_UndoNotificationManager.Unsubscribe();
            }

            m_UndoNotificationManager = null;
        }

        /// <summary>
        /// The field is always set to null, so the next EnableReadNotifications builds a new
        /// manager with the handler it is given.
        /// </summary>
        private void DisposeReadNotifications()
        {
            if (m_ReadNotificationManager != null)
            {
                m_ReadNotificationManager.Unsubscribe();
            }

            m_ReadNotificationManager = null;
        }

        /// <summary>
        /// Tears down undo, then write, then read notifications, then drops the handler.
        /// EnableNotificationSending creates a new handler only while the write manager is null,
        /// which DisposeWriteNotifications ensures here.
        /// </summary>
        internal void DisposeAllNotifications()
        {
            this.DisposeUndoNotifications();
            this.DisposeWriteNotifications();
            this.DisposeReadNotifications();

            m_IdentNotificationHandler = null;
        }

        /// <summary>
        /// Hands out the notification manager's postponing scope, or a no-op disposable when no
        /// manager exists.
        /// </summary>
        internal IDisposable PostponeEventHandling()
        {
            if ( m_NotificationManager != null ) {
                return m_NotificationManager.PostponeEventHandling();
            }
            return OnDispose.DoNothing();
        }


        #endregion (notification)

        /// <summary>
        /// Temporary suspend of sending ident events. Use with care, when using this service.
        /// Not affected by Enable/ Disable Notifications. Impacts only calls of:
        ///  - AddMergedIdents
        ///  - MergeIdentList
        ///  - DeleteIdent(, ).
        ///  Nested calls are not allowed.
        /// </summary>
        /// <returns> IDisposable. 'using' block is mandatory while using this service.</returns>
        internal IDisposable TemporarySuspendSendingEvents()
        {
            // A nested use would turn sending back on when the inner scope ends, while the outer
            // scope is still active.
            this.SendIdentEvents = false;

            return OnDispose.Invoke(() => this.SendIdentEvents = true);
        }


        /// <summary>
        /// The action passed to OnDispose is empty, so the using blocks in OnIdentCreated run no
        /// extra code through this scope.
        /// </summary>
        public IDisposable TemporarySuspendChecksOnFacade()
        { 
            return OnDispose.Invoke(
                () => { }
                );
        }


 #region(OnCreate/Update/Delete... used by INTEL implementation)

        /// <summary>
        /// An symbol or identifier was created.
        /// </summary>
        /// <param name="createdIdents">the created ident</param>
        public IIdentEventDispatcher OnIdentCreated(NotificationType notificationType, IList<IIdent> createdIdents)
        {
            // Each call gets a fresh dispatcher, and the events are returned rather than appended
            // to the active dispatcher, so the caller must forward them. First every ident is
            // registered by RefId and buffered for storage, then every ident is added to the
            // symbolic dictionary.
            IIdentEventDispatcher eventDispatcher = new IdentEventDispatcher(m_IdentManagerEvents);

            using (TemporarySuspendChecksOnFacade())
            {
                foreach (Ident currIdent in createdIdents)
                {
                    OnIdentCreated_Core(notificationType, currIdent, eventDispatcher);
                }

                foreach (Ident currIdent in createdIdents)
                {
                    currIdent.AddToSymbolicDictionary(IdentDictionaryFacade as IIdentDictionaryFacadeIdent);
                }
            }

            return eventDispatcher;
        }

        public IIdentEventDispatcher OnIdentCreated(NotificationType notificationType, IIdent createdIdent)
        {
            // Single-ident form of the method above; createdIdent must be an Ident for the casts
            // to succeed.
            IIdentEventDispatcher eventDispatcher = new IdentEventDispatcher(m_IdentManagerEvents);

            using (TemporarySuspendChecksOnFacade())
            {
                OnIdentCreated_Core(notificationType, (Ident)createdIdent, eventDispatcher);
                ((Ident)createdIdent).AddToSymbolicDictionary(IdentDictionaryFacade as IIdentDictionaryFacadeIdent);
            }

            return eventDispatcher;
        }

        private void OnIdentCreated_Core(NotificationType   notificationType,
                                            Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Ident            identObject,
                                            IIdentEventDispatcher eventDispatcher)
        {
            // Only an ident whose RefId is not yet in the dictionary is added and gets the basic
            // and extended creation events; a RefId already present yields no events.
            if (IdentDictionaryFacade.Get(identObject.RefId) == null)
            {
                identObject.AddToRefIdDictionary(IdentDictionaryFacade as IIdentDictionaryFacadeIdent);

                eventDispatcher.AddChangedIdent(identObject, notificationType, IdentChangeTypes.Creation);
                eventDispatcher.AddChangedIdent(identObject, notificationType, ExtendedIdentChangeTypes.Creation);
            }

            // Storage buffering does not depend on the dictionary check above, so a re-created
            // persistent ident is buffered again.
            if (identObject.IsTemporaryIdent == false)      // don't write temporary idents
            {
                m_StorageManager.BufferIdentForCreation(identObject);
            }
        }


        /// <summary>
        /// An symbol or identifier was deleted (e.g. when identifier was changed, the old ident is deleted and then the new one is created).
        /// </summary>
        /// <param name="objects">the deleted ident</param>
		public IIdentEventDispatcher OnIdentDeleted(NotificationType notificationType, IList<IIdent> objects, bool causedByInternalMerge = false, bool raiseEvent = true)
        {
            // Null entries are skipped, and other entries must be Ident instances because of the
            // cast below. An ident is removed from the dictionary only if present; destruction
            // events are collected unless the call comes from a merge. Every non-null ident is
            // removed from the location manager and post-processed with the result. The collected
            // dispatcher is returned in every case.
            IIdentEventDispatcher eventDispatcher = new IdentEventDispatcher(m_IdentManagerEvents);

            foreach ( IIdent ident in objects )
            {
                if (ident != null) {
                    if (IdentDictionaryFacade.Get(ident.RefId) != null) {
                        IdentDictionaryFacade.Remove(ident);
                    }

                    if ( causedByInternalMerge == false ) {
                        eventDispatcher.AddChangedIdent(ident, notificationType, IdentChangeTypes.Destruction);
                        eventDispatcher.AddChangedIdent(ident, notificationType, ExtendedIdentChangeTypes.Destruction);
                    }

                    xRefLocationManager.IIdentCompatibleXRefOperationResult xRefResult = this.ExternalXRefLocationManager.RemoveIdent(ident);
                    ((Ident)ident).PostProcessXRefOperation(xRefResult);
                }
            }

            // When event sending is suspended, or the caller raises the events itself, the events
            // are still collected and returned to the caller but are not appended to the active
            // dispatcher.
            if ( raiseEvent && this.SendIdentEvents ) {
                ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }
            return eventDispatcher;
        }

        #endregion (OnCreate/OnUpdate/Delete)



#region(AdaptFromOnline)

        private void AdaptFromOnlineInternal(Func<BlockClass, int, IIECPLObject> findCurrentUploadedBlock)
        {
            // The persistent idents are copied to an array first, so the loop does not enumerate
            // the dictionary while each ident adapts.
            foreach ( Ident ident in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(true).ToArray().OfType<Ident>() )
            {
                ident.AdaptFromOnline(findCurrentUploadedBlock);
            }
        }

        private void AdaptDataTypeReferencesOfAufDbs()
        {
            // Runs AdaptDataTypeReference on each ident of this exact block type, since
            // findAlsoSubclasses is false.
            foreach ( var aufDb in this.GetIdentsByType<Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.AufDBBlock>(false) )
            {
                aufDb.AdaptDataTypeReference();
            }
        }
#endregion

        /// <summary>
        /// Looks up an elementary data type in the target's address scope. TYPE_TOD is looked up as
        /// "LTime_Of_Day", and any other class by its enum string. When the lookup fails, the
        /// scope's default data type is returned.
        /// </summary>
        internal IBLDataType IECPLDataType2BLTagDataType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type)
        {
            IElementaryDataTypeService dataTypeService = WorkingContextExtensionFacade.Instance.GetCommonService<IElementaryDataTypeService>(WorkingContext);

            string scope = Context.Target.AddressScope;

            string blTagType = type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TYPE_TOD ? "LTime_Of_Day" : Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString(type);

            var dataType = dataTypeService.FindDataType(scope, string.Empty, blTagType);

            if (dataType == null)
            {
                dataType = dataTypeService.GetDefaultDataType(scope, string.Empty);
            }

            return dataType;
        }


        private void AddAdaptedIdentsHt(Dictionary<int, List<OperandUpdateInfo>> myAdaptedIdentsHt, Ident ident)
        {
            // The update info records the ident's RefId as old and -1 as new, and is added for
            // each of the ident's locations.
            IdentManagerEventCollector.AddAdaptedIdentsHt(
                CreateOperandUpdateInfo(Get, ident.GetSyntaxCheckReason(), ident.RefId, -1),
                myAdaptedIdentsHt,
                ident.Locations
                );
        }

        /// <summary>
        /// A newRefId of -1 means no replacement, so the ident is looked up by oldRefId. When the
        /// lookup finds no Ident, the change types are All and the extended change types are 0.
        /// Example: (reason, 7, -1) looks up 7, and (reason, 7, 12) looks up 12.
        /// </summary>
        private static OperandUpdateInfo CreateOperandUpdateInfo (
            Func<int, IIdent> getIdentFunc, SyntaxCheckReason reason, int oldRefId, int newRefId)
        {
            Ident ident = getIdentFunc(newRefId == -1 ? oldRefId : newRefId) as Ident;
            return new OperandUpdateInfo(reason, oldRefId, newRefId,
                ident?.ChangeTypes ?? IdentChangeTypes.All,
                ident?.ExtendedChangeTypes ?? 0);
        }



        internal PathElement[] CreateStructurePathFromNavigatorItem(IMember member, IList<CrossRefLocation> xrefs)
        {
            // xrefs must be non-empty: only the first location builds the structure path.
            CrossRefLocation? xrefLoc = xrefs[0];
            PathElement[] pathElements = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(
                member.AccessPath, 
                xrefLoc, 
                MyIdentFactory.Impl.CreateConstant, 
                this.ExtractionInterface);

            // Each further location has its write access kind replaced by read and is added to
            // every index ident named in the path. Example: three xrefs and two index idents give
            // four AddLocation calls.
            if (xrefs.Count > 1)
            {
                IEnumerable<IIdent> indexIdents = GetIndexIdentsOfStructurePath(pathElements);
                for (int i = 1; i < xrefs.Count; i++)
                {
                    CrossRefLocation newXref = IdentManagerInternalHelper.ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents(xrefs[i]);

                    foreach (IIdent indexIdent in indexIdents)
                    {
                        indexIdent.AddLocation(newXref);
                    }
                }
            }

            return pathElements;
        }

        public IEnumerable<IIdent> GetIndexIdentsOfStructurePath(IEnumerable<PathElement> structurePath)
        {
            // Collects the distinct idents for all index RefIds in path order. RefIds that Get
            // cannot resolve are skipped, and duplicates are dropped through a linear Contains
            // check.
            IList<IIdent> indexIdents = new List<IIdent>();
            foreach (PathElement pathElement in structurePath)
            {
                if (pathElement.Indices != null)
                {
                    foreach (int refId in pathElement.Indices)
                    {
                        IIdent ident = this.Get(refId);

                        if (ident != null)
                        {
                            if (indexIdents.Contains(ident) == false)
                            {
                                indexIdents.Add(ident);
                            }
                        }
                    }
                }
            }

            return indexIdents;
        }

        protected void AddCheckResult(IList<IdentCheckResult> changedIdents, Ident ident)
        {
            // True when the ident was modified, or when its temporary and stored states still
            // differ after masking out the A_IsBlockMetadatCompatible, changesWhileInAdapt and
            // IsNew bits. Example: states that differ only in IsNew give false.
            bool IdentState_ChangedExceptBmcV2V3V4StateBit = ident.IdentModifiedState != IdentModified.notModified || 
                            ((((long)ident.TempIdentState 
                                & ~(long)(IdentStates.A_IsBlockMetadatCompatible))
                                & ~(long)(IdentStates.changesWhileInAdapt | IdentStates.IsNew))
                                !=
                            (((long)ident.IdentState 
                                & ~(long)(IdentStates.A_IsBlockMetadatCompatible))
                                & ~(long)(IdentStates.changesWhileInAdapt | IdentStates.IsNew)));
            // The consequence is computed from the temporary state, not the stored one.
            CheckConsequenceResult consequenceBegin = ConsequenceService.CheckConsequence(ident.RefId, ident.GetType(), ident.TempIdentState);

            IdentCheckResult identCheckResult = new IdentCheckResult(ident.RefId, ident.GetType(),
                ident.TempIdentState, IdentState_ChangedExceptBmcV2V3V4StateBit, ident.IdentModifiedState, consequenceBegin);

            changedIdents.Add(identCheckResult);
        }


#endregion (INTEL)


        #region (IIdentManagerFrame)
        IIdentFactory IIdentManagerExternal.IdentFactory
        {
            get
            {
                // Throws in read-only mode; the 'as' cast gives null if the factory does not
                // implement the external interface.
                EnsureNotInReadOnlyMode();

                return m_IdentFactory as IIdentFactory;
            }
        }

        IIdentManagerExportImportInternal IIdentManager.XmlExportImport
        {
            // Internal and external views share one lazily created export/import instance.
            get { return GetIdentManagerXml(); }
        }

        IIdentManagerExportImport IIdentManagerExternal.XmlExportImport
        {
            get { return GetIdentManagerXml(); }
        }

        IIdentManagerExportImportInternal GetIdentManagerXml()
        {
            // Created on first use with this manager and the tag subsystem, then reused.
            return m_XmlExportImport ?? (m_XmlExportImport = new IdentManagerXml(this, m_TagSubsystem));
        }

        public IDisposable OpenTransaction()
        {
            // A manager that was never registered cannot open a transaction; read-only mode is
            // also rejected before Transaction applies its own checks.
            if (CurrentIdentManagerMode == IdentManagerMode.None)
            {
                throw new InvalidIdentManagerAccessException("Can't start transaction for an unregistered IdentManager.");
            }

            this.EnsureNotInReadOnlyMode();
            return Transaction();
        }


        public override IIdentManagerCookie Register(IdentManagerRegisterMode registerMode)
        {
            // A parent that is a TRef is rejected before any registration happens.
            if (ExternalContext.ContextObject.IsTRef)
            {
                throw new IdentManagerException("The IdentManagers parent (Block, VAT, ...) is a TRef!");
            }

            // The base call updates the cookie counts first, so the enabling logic below sees the
            // counts that include this registration.
            IIdentManagerCookie result = base.Register(registerMode);
            switch (registerMode)
            {
                case IdentManagerRegisterMode.EventingRegister:
                    EnableNotifications(m_RegisterCookies.EventingCookieCount, m_RegisterCookies.EventStopperCookieCount);
                    break;
                case IdentManagerRegisterMode.EventStopperRegister:
                    DisableNotifications();
                    break;
            }


            return result;
        }

        /// <summary>
        /// True only after initialization and with at least one eventing cookie.
        /// </summary>
        bool IIdentManagerExternal.IsEventClientRegistered
        {
            get
            {
                return this.IsInitialized && m_RegisterCookies.EventingCookieCount > 0;
            }
        }

        /// <summary>
        /// Gets an state marking the xref types that are set for the idents in the IdentManager.
        /// The state is queried by read-only access to the IdentManager
        /// </summary>
        public IdentManagerExternalReferences GetExternalReferenceTypes()
        {
            // Builds flags from the idents. Each persistent simple access, subclasses included,
            // adds the flag for its range, and other ranges add nothing. Any global constant adds
            // the library flag, and any instruction adds the instruction flag. Example: one Input
            // and one Timer access give Input plus Timer.
            IdentManagerExternalReferences dependencyState = 0;


            // check the idents of the IdentManager
            foreach (var evtaLinrea in this.GetIdentsByType<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess>(true))
            {
                switch (evtaLinrea.Range)
                {
                    case OperandRange.Input:
                        dependencyState |= IdentManagerExternalReferences.Input;
                        break;

                    case OperandRange.Output:
                        dependencyState |= IdentManagerExternalReferences.Output;
                        break;

                    case OperandRange.Counter:
                        dependencyState |= IdentManagerExternalReferences.Counter;
                        break;

                    case OperandRange.Timer:
                        dependencyState |= IdentManagerExternalReferences.Timer;
                        break;

                    case OperandRange.DataArea:
                        dependencyState |= IdentManagerExternalReferences.DataArea;
                        break;
                }
            }

			var globalconsLibrary = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IGlobalConstant), false);
            if (globalconsLibrary != null && globalconsLibrary.Any())
            {
                dependencyState |= IdentManagerExternalReferences.GlobalConstantLibrary;
            }

            if ( GetIdentsByType<IInstruction>(false).Any() )
            {
                dependencyState |= IdentManagerExternalReferences.Instruction;
            }

            return dependencyState;
        }

        #region (Idents: Find, Read, Count)
        public int FindIdentByName(string identName, OperandScope scope, IdentSearchMode searchMode)
        {
            // Searches with name decoration turned on.
            EnsureNotInReadOnlyMode();
            return FindIdentByName(identName, scope, true, searchMode);
        }

        /// <summary>
        /// Return IEnumerable of IIdent enumerators of the same type
        /// </summary>
        /// <param type="Type"> Type of the Idents that are returned</param>
        /// <param deep="bool"> Determinen if also inherited Idents shall be returned</param>
        /// <returns>IEnumerable of IIdent enumerators of the same type</returns>
        [Obsolete("Please use the generic version of this method instead.")]
        public IEnumerable<IIdent> GetIdentsByType(Type identType, bool deep, IdentSearchMode searchMode)
        {
            return IdentRepository.GetIdentsByType(identType, deep, searchMode);
        }

        public IEnumerable<T> GetIdentsByType<T>(bool findAlsoSubclasses, IdentSearchMode searchMode = IdentSearchMode.PersistentIdents)
            where T : IIdent
        {
            return IdentRepository.GetIdentsByType<T>(findAlsoSubclasses, searchMode);
        }

        public List<IGlobalAccess> FindGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, AccessModifier modifier, IdentSearchMode searchMode)
        {
            return IdentRepository.FindGlobalAccess(dbNumber, absOffset, width, modifier, searchMode);
        }


        public List<ISimpleAccess> FindSimpleAccess(uint bitAddress, OperandWidth width, OperandRange range, IdentSearchMode searchMode)
        {
            return IdentRepository.FindSimpleAccess(bitAddress, width, range, searchMode);
        }

        /// <summary>
        ///     Return all idents that are used in the specified network.
        /// </summary>
        /// <param name="netId">id of the network.</param>
        /// <returns>a collection of idents that is used in the network of the specified id.</returns>
        public List<IIdent> GetIdentsOfNetwork(int netId)
        {
            // An ident is included when any of its locations has the given NetId; idents with null
            // locations are skipped.
            List<IIdent> idents = new List<IIdent>();

            foreach (IIdent ident in IdentDictionaryFacade.GetEnumeratorForPersistentIdents())
            {
                if (ident.Locations != null)
                {
                    if (ident.Locations.Any(a => a.NetId == netId))
                    {
                        idents.Add(ident);
                    }
                }
            }

            return idents;
        }
        #endregion



        #region(IIdentManagerCheckAdaptFrame  Implementation)
        /// <summary>
        /// Adapts the idents to new technology 
        /// </summary>
        /// <param name="identsToAdapt">the ident is holding information whether it is up to date or must get adapted</param>
        /// <returns>List  of idents that were adapted with information what to do with the related XRef locations and interface tags
        /// </returns>
        /// <remarks>
        /// The XRef has already been adapted with "AdaptToNewTechnology", and
        /// the TagID has been composed at "check" or in the case of an xref change in "adapt"
        /// </remarks>
        public Dictionary<int, List<OperandUpdateInfo>> AdaptIdents(IList<IdentCheckResult> identsToAdapt)
        {
            // Everything runs in one transaction. The adapt is deep when DeepCheckForMake is set
            // or a deep check is required. Events are sent after the adapt, and a namespace change
            // of the context object is buffered last.
            EnsureNotInReadOnlyMode();

            IList<IIdent> adaptedIdentList = new List<IIdent>();                 // returned list of idents to adapt
            IList<IIdent> mergedIdentList  = new List<IIdent>();                 // returned list of idenst that are marked as obsolete and to be mergerd
            Dictionary<int, List<OperandUpdateInfo>> adaptedIdents;

            using (Transaction())
            {
                bool adaptDeep = DeepCheckForMake || (IsDeepCheckRequired == true);
                AdaptIdents(
                    identsToAdapt, 
                    adaptedIdentList, 
                    mergedIdentList, 
                    adaptDeep);

                adaptedIdents = SendAdaptionEvents(adaptedIdentList, mergedIdentList);
                BufferNamespaceOfContextObjectChange();
            }

            return adaptedIdents;
        }


        /// <summary>
        /// Convert an OperandUpdateInfo list into a string, for tracing.
        /// </summary>
        private static string OUIList2String(List<OperandUpdateInfo> ouis)
        {
            // Trace helper: one line per update info, joined with newlines, with the leading
            // indentation of the first line trimmed.
            return Siemens.Welrator.PlcLanguages.Utilities.Toolbox.EnumerableExtensions.Join(
                ouis.Select(oui => IMTrace.CurrentTotalIdentation + OUI2String(oui)), System.Environment.NewLine).TrimStart();
        }

        /// <summary>
        /// Convert an OperandUpdateInfo into a string, for tracing.
        /// </summary>
        private static string OUI2String(OperandUpdateInfo oui)
        {
            return string
                .Format("Reason=[{0}], IdentChanges=[{1}], ", oui.Reason, oui.IdentChanges)
                + string.Format("ExtendedIdentChanges=[{0}], NewRefId=[{1}], OldRefId=[{2}]", oui.ExtendedIdentChanges, oui.NewRefId, oui.OldRefId);
        }



        internal void AdaptIdents(IList<IdentCheckResult> identsToAdapt, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep)
        {
            // Null or empty input returns at once and leaves the parked merged idents untouched.
            if ( identsToAdapt == null || identsToAdapt.Count == 0 ) {
                return;
            }

            m_MergedIdentsDuringAdapt.Clear();

            // Notifications are off while the idents adapt and are then re-enabled with the
            // current counts, which keeps them off while any event stopper exists. RefIds that do
            // not resolve to an Ident are skipped. After compression, the parked idents are
            // cleared, so Get stops resolving them once this returns.
            DisableNotifications();
            foreach ( IdentCheckResult identInfo in identsToAdapt ) {
                (Get(identInfo.RefId) as Ident)?.Adapt(adaptedIdentList, mergedIdentList, adaptDeep);
            }
            EnableNotifications(m_RegisterCookies.EventingCookieCount, m_RegisterCookies.EventStopperCookieCount);

            CompressMergedIdentList(mergedIdentList);

            CleanUpAfterAdapt();
        }

        internal void CleanUpAfterAdapt()
        {
            m_MergedIdentsDuringAdapt.Clear();
        }


        public Dictionary<int, List<OperandUpdateInfo>> SendAdaptionEvents(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList)
        {
            // Even positions of mergedIdentList hold the surviving ident and odd positions the
            // replaced one. For each pair, an update info from the old RefId to the new one is
            // recorded over the survivor's locations, and a merge event is added. A survivor is
            // taken off the adapted list, so it does not also get a change event.
            Dictionary<int, List<OperandUpdateInfo>> myAdaptedIdentsHt = new Dictionary<int, List<OperandUpdateInfo>>();

            if ( adaptedIdentList.Count == 0 && mergedIdentList.Count == 0 ) {
                return myAdaptedIdentsHt;        // nothing to do
            }

            IIdentEventDispatcher adaptedIdentEvents = new IdentEventDispatcher(m_IdentManagerEvents);

            // old idents, that got replaced with new ones
            for ( int i=0 ; i<mergedIdentList.Count ; i+=2 ) {
                IIdent ToIdent = mergedIdentList[i];
                IIdent FromIdent = mergedIdentList[i+1];

                IdentManagerEventCollector.AddAdaptedIdentsHt(
                    CreateOperandUpdateInfo(Get, SyntaxCheckReason.Modified, FromIdent.RefId, ToIdent.RefId),
                    myAdaptedIdentsHt,
                    ToIdent.Locations);

                adaptedIdentEvents.AddMergedIdents(FromIdent, ToIdent, NotificationType.Compile);

                if ( adaptedIdentList.Contains((Ident)ToIdent) == true ) {
                    adaptedIdentList.Remove((Ident)ToIdent);
                }
            }

            // changed idents, that were not replaced
            foreach ( Ident ident in adaptedIdentList ) {
                AddAdaptedIdentsHt(myAdaptedIdentsHt, ident);

                adaptedIdentEvents.AddChangedIdent(ident, NotificationType.Compile, ident.ChangeTypes);
                adaptedIdentEvents.AddChangedIdent(ident, NotificationType.Compile, ident.ExtendedChangeTypes);
            }

            // All events go to the active dispatcher before any deletion. Example: merged [S,O]
            // and adapted [S,T] give a merge event from O to S, a change event for T, and then the
            // deletion of O.
            ActiveEventDispatcher.AppendEvents(adaptedIdentEvents);

            //delete merged Idents afterwards
            for (int i = 1; i < mergedIdentList.Count; i += 2)
            {
                // Deleting as an internal merge raises no destruction events for the replaced
                // idents.
                this.DeleteIdent((Ident)mergedIdentList[i], true);    // remove duplicates from manager to aviod two identical instances

            }

            return myAdaptedIdentsHt;
        }

        /// <summary>
        /// Always used internally (not by IIdentmanagerFrame)
        /// </summary>
        /// <returns>List of idents that must get an adapt to be up to date</returns>
        public IList<IdentCheckResult> CheckIdents()
        {
            EnsureNotInReadOnlyMode();
            // Asks for a non-deep frame check, which CheckIdentsBase still makes deep when a deep
            // check is required; a namespace change is buffered afterwards.
            IList<IdentCheckResult> changedIdents = CheckIdentsBase(IdentCheckTypes.PlFrameCheck, false);
            BufferNamespaceOfContextObjectChange();
             
            return changedIdents;
        }

        /// <summary>
        /// Trace helper listing the fields of one check result.
        /// </summary>
        private static string ICR2String(IdentCheckResult icr)
        {
            return string
                    .Format("RefId=[{0}] Consequence=[{1}] IdentState=[{2}] ", 
                         icr.RefId, icr.Consequence, icr.IdentState)
                    + string.Format( "TypeName=[{0}] InternalState=[{1}] InternalStateModified=[{2}]", 
                        icr.IdentType.Name, icr.InternalState, icr.InternalStateModified);
        }
#endregion








        /// <summary>
        /// Adapts the idents to new online.
        /// </summary>
        /// <param name="findCurrentUploadedBlock">The delegate function to find the corresponding uploaded block.</param>
        public void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> findCurrentUploadedBlock)
        {
            EnsureNotInReadOnlyMode();

            // inside a transaction, the idents from all blocks, functions, dbs are set up to "Assigned_*". By deleting these before adaption, it should pass.
            using ( Transaction() )
            {
                AdaptFromOnlineInternal(findCurrentUploadedBlock);
                AdaptDataTypeReferencesOfAufDbs();
            }
        }

        private void BufferNamespaceOfContextObjectChange()
        {
            // Buffers a namespace change in storage only when the context object's namespace is
            // reported as changed.
            if (CheckAdaptNamespace.DetermineNamespaceChangeOfContextObject() != NamespaceChangeKind.Unchanged)
	        {
                StorageManager.BufferNamespaceOfContextObjectChange();
            }
        }

        #region (XRefLocation Handling)
        public void AddLocation(CrossRefLocation xrefLocation, int refId)
        {
            EnsureNotInReadOnlyMode();

            // Adds the location with the exchange flag false.
            AddLocation(xrefLocation, false, refId);
        }

        public void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref, int refId)
        {
            EnsureNotInReadOnlyMode();

            // An unknown RefId is ignored without error.
            IIdent ident = Get(refId);
            if (ident == null)
            {
                // this is correct, e.g. in case of unresolved global dbs.
                return;
            }
            ident.AddLocation(xrefLocation, exchangeXref);
        }


        public bool UpdateLocation(CrossRefLocation xrefLocation, int refId)
        {
            EnsureNotInReadOnlyMode();

            IIdent ident = Get(refId);
            // False for an unknown RefId or when the ident reports that nothing was updated.
            return (ident != null) && ident.UpdateLocation(xrefLocation);
        }

        public void UpdateLocation(CrossRefLocation xrefLocation, int refId, bool createIfNotFound)
        {
            EnsureNotInReadOnlyMode();

            // With createIfNotFound, this updates first and adds on a miss; without it, a miss is
            // ignored. Example: a location unknown to ident 5 is added only when the flag is true.
            bool locationFound = UpdateLocation(xrefLocation, refId);

            if (createIfNotFound == true)
            {
                if (locationFound == false)
                {
                    AddLocation(xrefLocation, refId);
                }
            }
        }

        public void DeleteLocation(CrossRefLocation xrefLocation, int refId)
        {
            EnsureNotInReadOnlyMode();

            IIdent ident = Get(refId);
            // The location is identified only by NetId and UId; an unknown RefId is ignored.
            ident?.DeleteLocation(xrefLocation.NetId, xrefLocation.UId);
        }

        #endregion

        #region (IdentMangerFrame used internally; not from INTEL Implementation)

        IIdentFactoryInternal IIdentManager.IdentFactory
        {
            get
            {
                EnsureNotInReadOnlyMode();

                // Throws in read-only mode; the 'as' cast gives null if the factory does not
                // implement the internal interface.
                return m_IdentFactory as IIdentFactoryInternal;
            }
        }

        /// <summary>
        /// Read by AdaptIdents and CheckIdentsForMake to force deep processing.
        /// </summary>
        public bool DeepCheckForMake { get; set; }

        public int FindIdentByName(string identName, OperandScope scope, bool decorateName, IdentSearchMode searchMode)
        {
            EnsureNotInReadOnlyMode();

            return IdentRepository.FindIdentByName(identName, scope, decorateName, searchMode);
        }

        /// <summary>
        /// Fand eine Ident mit einer RefId und liefert ihre PersistentRefId zurück
        /// eine PersistentRefId ist nur zu einer TemporaryRefId vorhanden, wenn der Ident im
        /// Load/compile erstellt wurde und zum Persistenten "verheiratet statt wurde" (z. B. GDBs, ...)
        /// </summary>
        public int FindPersistentIdentByTemporaryIdent(int temporaryRefId)
        {
            EnsureNotInReadOnlyMode();
            return IdentRepository.FindPersistentIdentByTemporaryIdent(temporaryRefId);
        }

        /// <summary>
        /// With a filter, valid labels whose name starts with it are returned; StartsWith(filter,
        /// true, null) ignores case and uses the current culture. A null or empty filter returns
        /// all valid labels.
        /// </summary>
        public List<string> GetLabelStrings(string filter)
        {
            List<string> labelStrings = new List<string>();
            foreach (DOLInternal.Ident.Label currLabel in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ILabel), false))
            {
                string currLabelString = currLabel.Name;

                if (!string.IsNullOrEmpty(filter))
                {
                    if (currLabelString.StartsWith(filter, true, null) && currLabel.IsValid())
                    {
                        labelStrings.Add(currLabelString);
                    }
                }
                else if (currLabel.IsValid())
                {
                    labelStrings.Add(currLabelString);
                }
            }
            return labelStrings;
        }

        public uint GetNumberOfPurgeableIdents()
        {
            uint purgableIdentCount = 0;

            // Counts temporary idents that are not flagged unpurgeable; persistent idents are
            // never counted.
            foreach (IIdent purgableIdent in IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(IIdent), true))
            {
                if (((IdentBl.Ident)purgableIdent).IsUnpurgeable == false)
                {
                    ++purgableIdentCount;
                }
            }

            return purgableIdentCount;
        }

        public void RecountSymbolInformation()
        {
            EnsureNotInReadOnlyMode();

            // The helper recounts on the block, passing false.
            SymbolInformationUtilities symbolInformation = new SymbolInformationUtilities(this);
            symbolInformation.RecountSymbolInformationOnBlock(false);
        }

        public IList<IdentCheckResult> CheckIdentsForMake(bool deepCheck = false)
        {
            EnsureNotInReadOnlyMode();

            // Deep when the argument or DeepCheckForMake asks for it; CheckIdentsBase can also
            // force deep when a deep check is required.
            return CheckIdentsBase(IdentCheckTypes.MakeCheck, (deepCheck || DeepCheckForMake));
        }

        public IList<IdentCheckResult> CheckAdaptCreationIdOfIdents(out List<OperandUpdateInfo> adaptionChanges)
        {
            EnsureNotInReadOnlyMode();

            // The first check only feeds the creation-id adapt inside the transaction. A second
            // check runs after the commit, and its result is returned. Each CheckIdents call also
            // buffers a namespace change if there is one.
            using (Transaction())
            {
                adaptionChanges = AdaptCreationIdOnly(CheckIdents());
            }

            return CheckIdents();
        }

        internal List<OperandUpdateInfo> AdaptCreationIdOnly(IList<IdentCheckResult> checkResults)
        {
            List<OperandUpdateInfo> adaptionChanges = new List<OperandUpdateInfo>();

            // Skips results whose RefId does not resolve to an Ident, idents not valid for make,
            // and idents whose state equals A_IsBlockMetadatCompatible exactly (a plain equality
            // test, not a bit test). A default SyntaxCheckReason from the ident means nothing
            // changed, so nothing is added.
            foreach (IdentCheckResult info in checkResults)
            {
                var ident = Get(info.RefId) as Ident;
                if (ident != null &&
                    ident.IsValidForMake() &&
                    (ident.IdentState != IdentStates.A_IsBlockMetadatCompatible))
                {
                    SyntaxCheckReason creationIdChanged = ident.AdaptCreationIdOnly();

                    if (creationIdChanged != default(SyntaxCheckReason))
                    {
                        adaptionChanges.Add(new OperandUpdateInfo(creationIdChanged, ident.RefId, ident.ChangeTypes, ident.ExtendedChangeTypes));
                    }
                }
            }

            return adaptionChanges;
        }

        public void UpdateOffsets()
        {
            EnsureNotInReadOnlyMode();

            // Only managers whose parent is an IBlock update offsets.
            if ( (this.Parent is IBlock) == false )
            {
                return;
            }

            // The dispatcher is captured before the transaction, and address change events are
            // added to it directly.
            IIdentEventDispatcher eventDispatcher = ActiveEventDispatcher;

            using ( OpenTransaction() )
            {
                foreach ( InterfaceAccess ident in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IInterfaceAccess), true) )
                {
                    // Each interface access starts with an Undefined temporary state and without
                    // the invalid-offset bit, then recomputes its offsets from its member. Any
                    // temporary state numerically above OK is merged into the stored state.
                    // Example: a recomputation that sets Invalid_InterfaceOffset puts that bit
                    // back into IdentState.
                    ident.TempIdentState = IdentStates.Undefined;

                    ident.IdentState = ident.IdentState & ~(IdentStates.Invalid_InterfaceOffset);
                    ident.UpdateOffsets(ident.GetMember());

                    if ( (long)ident.TempIdentState > (long)IdentStates.OK )
                    {
                        // set InterfaceAccess invalid for InvalidOffset
                        ident.IdentState |= ident.TempIdentState;
                    }
                }

                foreach ( Address address in IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IAddress), true) )
                {
                    // An address is updated only when its storage RefId resolves to an interface
                    // access, and it gets a detail-1 change event only when its offsets changed.
                    InterfaceAccess ifa = Get(address.WelratorStorageRefID) as InterfaceAccess;
                    if ( ifa != null ) {
                        if ( address.UpdateOffsets(ifa) ) {
                            eventDispatcher.AddChangedIdent(address, NotificationType.Compile, IdentChangeTypes.IdentDetail1Changed);
                        }
                    }
                }
            }
        }

        public bool AdaptIdentVersion(List<int> invalidVersionIdent)
        {
            // A null list throws. RefIds that are not instructions are ignored. One failed version
            // adapt makes the result false, but the remaining idents are still processed.
            if ( invalidVersionIdent == null )
            {
                throw new ArgumentNullException( "invalidVersionIdent" );
            }

            IList<IIdent> updatedIdentList = new List<IIdent>();          // returned list of idents that are marked as obsolete and to be merged
            IIdentEventDispatcher eventDispatcher = ActiveEventDispatcher;

            bool compatibleVersionAvailable = true;
            foreach ( int refID in invalidVersionIdent )
            {
                Instruction instruction = Get(refID) as Instruction;
                if ( instruction != null )
                {
                    if ( instruction.AdaptVersion( updatedIdentList ) == false )
                    {
                        compatibleVersionAvailable = false;
                    }
                }
            }

            // new idents are already in managerhash
            for ( int i=0 ; i<updatedIdentList.Count ; i+=2 ) {
                // Pairs in the list are (new, old): the merge event goes from the odd entry to the
                // even one, as in SendAdaptionEvents.
                eventDispatcher.AddMergedIdents(updatedIdentList[i+1], updatedIdentList[i], NotificationType.Compile);
            }

            // old idents, that got replaced with new ones
            for ( int i=1 ; i<updatedIdentList.Count ; i+=2 ) { // remove duplicates from manager to avoid two identical instances
                this.DeleteIdent((Ident)updatedIdentList[i], true);    // remove duplicates from manager to aviod two identical instances
            }

            return compatibleVersionAvailable;
        }

        public void DeleteLocations(int netID)
        {
           EnsureNotInReadOnlyMode();
           using (Transaction())
           {
               // Idents are copied to a list before the loop, and all their locations in the net
               // are removed in one transaction.
               foreach(IIdent ident in new List<IIdent>(IdentDictionaryFacade.GetEnumeratorForPersistentIdents()))
               {
                   ((Ident)ident).DeleteAllLocationsInNet( netID );
               }
           }
        }

        public void ResetCrossTargetCopyFlagAfterCompile()
        {
            EnsureNotInReadOnlyMode();

            // The copy flag is reset only when both the context and the root object exist.
            if ( (this.Context != null) && (this.Context.IdentManagerRoot != null) ) {
                IdentManagerCrossTargetCopy.ResetCopyFlag_OnIdentContainer(this.Context.IdentManagerRoot);
            }
        }

#endregion

#region IIdentManagerFrame

#region (IdentManager prepartation for Upload)

        /// <summary>
        /// Prepares the Idents for upload. All tidents get updated for the new Block and beforehand all disposable Idents gets discarded
        /// </summary>
        public void PrepareIdentManagerForUpload()
        {
            EnsureNotInReadOnlyMode();

            // Only managers with an online parent are cleared; any other manager returns without
            // changes.
            if ( this.HasOnlineParent == false )
            {
                // not for snapshots!
                return;
            }

            DeleteAllIdents();
        }

#endregion (IdentManager prepartation for Upload)

#region (RegisterCookieHandling)
        public override IIdent Get(int refId)
        {
            // Falls back to idents parked by MergeIdents during an adapt until CleanUpAfterAdapt
            // clears them. The null check covers calls made before Init creates the dictionary.
            IIdent ident = base.Get(refId);

            if ( ident == null && m_MergedIdentsDuringAdapt != null && m_MergedIdentsDuringAdapt.ContainsKey(refId) ) {
                ident = m_MergedIdentsDuringAdapt[refId];
            }

            return ident;
        }

        /// <summary>
        /// Deregisters a cookie from this class.
        /// </summary>
        /// <remarks>Overrides the base class method.</remarks>
        /// <param name="cookie">the transmitted cookie</param>
        public override void UnRegister(IIdentManagerCookie cookie)
        {
            // Does nothing after disposal. The checks below run before the base removes the
            // cookie, so the counts still include it.
            if ( m_IdentManagerAlreadyDisposed )
            {
                return;
            }
            if (m_RegisterCookies != null && m_NotificationManager != null)
            {
                // Removing the last stopper while eventing cookies remain re-enables notifications
                // by passing zero stoppers. Example: with one eventing and one stopper cookie,
                // removing the stopper calls EnableNotifications with (1, 0).
                if (m_RegisterCookies.IsEventStopperCookie(cookie)
                && m_RegisterCookies.EventStopperCookieCount == 1 && m_RegisterCookies.EventingCookieCount > 0)
                {
                    EnableNotifications(m_RegisterCookies.EventingCookieCount, 0);
                }
                // Removing the last eventing cookie while other cookies remain turns notifications
                // off.
                if (m_RegisterCookies.IsEventingCookie(cookie)
                && m_RegisterCookies.EventingCookieCount == 1 && m_RegisterCookies.Count > 1)
                {
                    DisableNotifications();
                }
            }

            base.UnRegister(cookie);

            // When the base call leaves no cookie container, the dispatchers, notification
            // managers, factory, storage manager, location manager and namespace helper are all
            // released. With the location manager null, Init can initialize it again.
            if ( m_RegisterCookies == null ) {
                // destroy all structures
                m_IdentManagerEvents = null;
                m_ReadEventDispatcher = null;
                m_ActiveEventDispatcher = null;

                DisposeAllNotifications();

                m_IdentFactory = null;

                m_StorageManager = null;
                m_ExternalXRefLocationManager = null;
                m_CheckAdaptNamespace = null;
            }
        }

#endregion

        public override int Count
        {
            // Counts persistent idents only.
            get { return IdentDictionaryFacade.CountPers; }
        }

#endregion

#endregion (IIdentmanagerFrame)

#endregion

        #region protected methods
        protected override void InitReaderMode(bool reallyJustReaderMode = false)
        {
            // Runs only from the None state; any other state makes the call a no-op.
            if ((int)m_IdentManagerInitState == (int)InitializationState.None)
            {
                InitStorageManager();

                base.InitReaderMode(reallyJustReaderMode);      // contains init state, so don't call it if the state still is "None" because InitStorageManager would be skipped due to initState == Reader
            }
        }

        /// <summary>
        /// Tells the base class to use a persistent dictionary facade.
        /// </summary>
        protected override bool IdentDictionaryFacade_IsPersistent
        {
            get { return true; }
        }

        void InitStorageManager()
        {
            // The storage manager gets an XML storage manager built with the version-aware service
            // provider, and a symbol update around SymbolProvider.
            IIdentServiceProvider theContextForVersionDecoration = this.Context.VersionAwareIdentServiceProvider;
            m_StorageManager = new IdentStorageManager(this, IdentXmlStorageManager.Create(this, theContextForVersionDecoration), new IdentSymbolUpdate(SymbolProvider));
        }

        protected override void Init()
        {
            // A full init is done only once. The events and dispatchers come first, then the
            // location manager (which throws if already set), the factory and the base init.
            if (m_IdentManagerInitState == InitializationState.Full)
            {
                // Already initialized
                return;
            }

            // Create an events instance
            m_IdentManagerEvents = new IdentManagerEvents(this);

            // and a standard one for read-access or partial events
            m_ActiveEventDispatcher = new CollectingIdentEventDispatcher(m_IdentManagerEvents);
            m_ReadEventDispatcher = new IdentEventDispatcherForRead(m_IdentManagerEvents);

            EventDispatchingActive = true;

            CollectingEventDispatcher = new CollectingIdentEventDispatcher(m_IdentManagerEvents);

            InitializeExternalXRefLocationManagerWithImData();

            if (m_IdentFactory == null)
            {
                m_IdentFactory = new IdentFactory.IdentFactory(this, m_AlarmService);
            }

            //->Persistencehandling, i.e. IdentStorageManager.cs                         
            base.Init();

            // For a facade that is not a reader-mode facade, a new persistent facade replaces it
            // and storage loads fully. Every stored ident is registered by RefId first, then every
            // persistent ident is added to the symbolic dictionary.
            if (IdentDictionaryFacade is ReaderMode_IdentDictionaryFacade == false)                      // because base.Init() read the ident dictionary with default type Read
            {
                IdentDictionaryFacade = new IdentDictionaryFacade(true);

                StorageManager.PerformFullLoad();

                foreach (var ident in StorageManager.GetStoredIdents())
                {
                    ((Ident)ident).AddToRefIdDictionary(IdentDictionaryFacade as IIdentDictionaryFacadeIdent);
                }
                foreach (IIdent ident in IdentDictionaryFacade.GetEnumeratorForPersistentIdents())
                {
                    ((Ident)ident).AddToSymbolicDictionary(IdentDictionaryFacade as IIdentDictionaryFacadeIdent);
                }
            }
            foreach ( IIdent currIdent in IdentDictionaryFacade.GetEnumeratorForPersistentIdents() )
            {
                // Raises the persistent RefId counter to the highest loaded RefId. Example: loaded
                // RefIds 5, 12 and 9 with a counter of 10 set it to 12.
                if ( currIdent.RefId > MyIdentFactory.RefIdProvider_PersIdents.ActRefId )
                {
                    //set actRefId up to the maximal persistent refId
                    MyIdentFactory.RefIdProvider_PersIdents.ActRefId = currIdent.RefId;
                }
            }

            // Created here, so Get and MergeIdents can use it only after Init.
            m_MergedIdentsDuringAdapt = new PEDictionary<int , IIdent>();

            // The location manager is filled only after all persistent idents are loaded; undo and
            // write notifications are enabled last.
            FillInitialXRefLocations();

            EnableUndo();
            EnableNotificationSending();
        }


        protected override void SetIdentManagerMode(IdentManagerMode newMode)
        {
            // Indicate the Ident-Manager shall be writable
            // i.e. this sets the IdentManagerMode

            // was reader before ...
            if (CurrentIdentManagerMode == IdentManagerMode.ReadOnly &&
                (newMode & IdentManagerMode.ReadWrite) != 0)
            {
                // Reset the Ident-Facade to support read-write access
                if (IdentDictionaryFacade is ReaderMode_IdentDictionaryFacade)
                {
                    IdentDictionaryFacade = new IdentDictionaryFacade(true);
                }
            }

            base.SetIdentManagerMode(newMode);
        }

        protected void InitializeExternalXRefLocationManagerWithImData()
        {
            // Guards against a second initialization; UnRegister or Dispose must set the field to
            // null first.
            if (m_ExternalXRefLocationManager != null)
            {
                throw new System.InvalidOperationException("The ExternalXRefLocationManager must not be initialized a second time without de-initializing it (e.g. in Unregister()).");
            }

            m_ExternalXRefLocationManager = GetXRefLocationManager();
        }

        /// <summary>
        /// Clears the location manager, then re-adds every persistent ident's locations.
        /// </summary>
        internal void RebuildExternalXRefLocationManager()
        {
            ((xRefLocationManager.IIdentCompatibleXRefLocationManagerInternal)ExternalXRefLocationManager).Reset();
            FillInitialXRefLocations();
        }

        protected void FillInitialXRefLocations()
        {
            // Adds each location of each persistent ident, subclasses included, to the location
            // manager.
            foreach (IIdent ident in this.GetIdentsByType<IIdent>(true, IdentSearchMode.PersistentIdents))
            {
                foreach (CrossRefLocation location in ident.Locations)
                {
                    ExternalXRefLocationManager.AddLocation(ident, location);
                }
            }
        }

        private xRefLocationManager.IIdentCompatibleXRefLocationManager GetXRefLocationManager()
        {
            // Loads the factory through the DlcManager and asks it for a new location manager.
            return (m_WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.CrossReference.IdentCompatibilityApi.IdentCompatibleXRefLocationManagerFactory") as xRefLocationManager.IIdentCompatibleXRefLocationManagerFactory).GetXRefLocationManager();
        }

        #region (IExtendedNotificationHandling Implementation)
        public ICoreObject CoreObject
        {
            // Returns the root object; the setter always throws.
            get { return IdentManagerRootObject; }
            set { throw new InvalidOperationException("no support for setting CoreObject on IdentManager"); }
        }
        #endregion


        #region (IServiceProvider)
        public object GetService(Type serviceType)
        {
            // Throws once disposed. Requested types are matched exactly, and unknown types return
            // null. Most services are new objects built on each call, while the type library
            // returns this manager and INotificationServiceIdent returns the events instance.
            if ( IsDisposed == true ) {
                throw new IdentManagerException("Object Disposed");
            }

            if ( serviceType == typeof(IIdentManagerTypeLibrary) )
            {
                return this;
            }

            if ( serviceType == typeof(INotificationServiceIdent) ) {
                return m_IdentManagerEvents;
            }

            if ( serviceType == typeof(IBmcV3V4Upgrade) ) {
                return new BmcV3V4Switch(this);
            }

            if (serviceType == typeof(IIdentManagerExternalReferenceAccess))
            {
                return new IdentManagerExternalReferenceAccess(this.Context);
            }

            if (serviceType == typeof(IBlockInterfaceInfoContainerCreation))
            {
                return new BlockInterfaceInfoContainerCreation(this);
            }

            if (serviceType == typeof(IdentManagerStorage_Statistics))
            {
                // Statistics are computed by the storage manager on each request.
                return StorageManager.CalculateStatistics();
            }

            if (serviceType == typeof(IInstructionProxyRegenerator))
            {
                VELVOTROLibraryService libraryService = (VELVOTROLibraryService)WorkingContext.DlcManager.Load("BlockLogic.PLCLibraryService");
                return new InstructionProxyRegenerator(this, libraryService, StorageManager);
            }

            if ( serviceType == typeof(IIdentManagerRenameHandler ) )
            {
                return new Rename.IdentManagerRenameHandler( new Rename.IdentManagerRenameSupportFactory(this, SymbolProvider) );
            }

            return null;
        }
        #endregion

        public override void Dispose()
        {
            // A second Dispose returns at once. Notifications are disposed only when a working
            // context exists and is not detached.
            if ( IsDisposed ) {
                return;
            }

            try
            {
                if ( WorkingContext != null && WorkingContext.IsDetached == false )
                {
                    DisposeAllNotifications();
                }
            }
            finally
            {
                base.Dispose();

                m_ExternalXRefLocationManager = null;
            }
        }


        public bool TryRelinkIdentFromSourceToTarget(IIdent ident, ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            // All three arguments must be non-null.
            if ( ident == null )
            {
                throw new ArgumentNullException("ident");
            }

            if ( sourceCoreObject == null )
            {
                throw new ArgumentNullException("sourceCoreObject");
            }

            if ( targetCoreObject == null )
            {
                throw new ArgumentNullException("targetCoreObject");
            }

            // The ident must equal the one this manager holds under its RefId; a different object
            // with the same RefId that is not equal throws ArgumentException. The relink then runs
            // in a transaction and returns the storage manager's result.
            IIdent refIdContainedIdent = Get( ident.RefId );
            if ( ident.Equals( refIdContainedIdent ) == false )
            {
                throw new ArgumentException("Given ident does not belong to current IdentManager instance this method was called at.", "ident");
            }

            using ( Transaction() )
            {
                return StorageManager.TryRelinkIdentFromSourceToTarget(ident, sourceCoreObject, targetCoreObject);
            }
        }

        public IEnumerable<IIdent> GetTypeOperandIdentsLinkedToSpecificObject(ICoreObject linkTarget)
        {
            // A null target throws; otherwise the lookup is left to the storage manager.
            if ( linkTarget == null )
            {
                throw new ArgumentNullException("linkTarget");
            }

            return StorageManager.GetTypeOperandIdentsLinkedToSpecificObject(linkTarget);
        }

        public bool TryUnloadExternalNotificationHandling()
        {
            // Returns true when already disposed, when no cookies are registered, or when no
            // subscribed write manager exists. It returns false while any eventing cookie exists.
            // Otherwise write notifications are unsubscribed but the manager instance is kept, and
            // it returns true.
            if ( m_IdentManagerAlreadyDisposed == true ) {
                // Already disposed / no need to unload, result always true
                return true;
            }

            if ( m_RegisterCookies == null ) {
                return true;
            }

            if ( m_NotificationManager == null || m_NotificationManager.IsSubscribed == false ) {
                return true;
            }

            if ( m_RegisterCookies.EventingCookieCount > 0 ) {
                return false;
            }

            // Unload write notifications of the IdentManager (callbacks from ObjectFrame)
            DisposeWriteNotifications(false);

            return true;
        }

        public xRefLocationManager.IIdentCompatibleXRefLocationManager ExternalXRefLocationManager
        {
            // Null before Init, after Dispose and after the final UnRegister.
            get { return m_ExternalXRefLocationManager; }
        }

        /// <summary>
        /// Needed for Unit-Tests. Do not use.
        /// </summary>
        internal IIdentStorageManager GetIdentStorageManager()
        {
            return m_StorageManager;
        }

        internal void DeleteAllIdents()
        {
            // Takes the stored idents from storage and deletes each one with events (not as a
            // merge) in one transaction. After the commit, storage is shut down, the dictionary
            // cleared and storage fully reloaded.
            EnsureNotInReadOnlyMode();

            IEnumerable<IIdent> allIdents = StorageManager.GetStoredIdents();
            using (Transaction())
            {
                foreach (IIdent ident in allIdents)
                {
                    DeleteIdent(ident, false);
                }
            }
            // ensure that all files on disk are removed
            StorageManager.Shutdown();                    

            IdentDictionaryFacade.Clear();
            StorageManager.PerformFullLoad();           
        }

        /// <summary>
        /// Prepares an IdentEventDispatcher instance, to allow precise sending of events asynchronously.
        /// </summary>
        public IIdentEventDispatcher CreateNewDispatcher()
        {
            // The new dispatcher wraps the manager's events, and nothing is appended to the active
            // dispatcher here.
            return new IdentEventDispatcher(m_IdentManagerEvents);
        }

        #endregion (protected methods)
    }
}
