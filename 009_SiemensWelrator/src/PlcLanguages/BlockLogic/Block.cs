/*
 * Holds the behaviour shared by the program-block logic objects: compile units, protection state,
 * know-how protection, timestamps and the import of older attribute values. The compile-unit
 * collection is built lazily and held only through a weak reference. While the block is open, a
 * notification subscription keeps a strong reference to it, so DoOpen must subscribe and DoClose
 * must unsubscribe, in that order. Enabling or disabling know-how protection always runs the same
 * chain: open a crypt session, flush, (un)protect the compile units, write or remove the
 * protection expando attributes, set the access right, then restore the compile flags and
 * invalidate the general fingerprint. Notification handlers and SetValueWithoutCommand react to
 * attribute changes by repairing protection consistency, refreshing caches and triggering
 * timestamps.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using Siemens.Automation.ArchServer.FPCalc;
using Siemens.Automation.ArchServer.FPCalc.ConcreteFingerprints.IdentManager;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.CommonServices.Execution;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Navigate;
using Siemens.Automation.CommonServices.Navigate.ObjectHandlers;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.ConcreteFactories;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.OpnsResourceAccess.BL;
using Siemens.Welrator.Hwcn.Compiler;
using Siemens.Welrator.Hwcn.Compiler.Interfaces;
using Siemens.Welrator.Hwcn.Interfaces;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Block.Compiler.Settings;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Impl;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Services.NotificationBroker;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.DiagnosticHierarchyPath.ModelInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.Impl;
using Siemens.Welrator.Lang.Infrastructure.Impl.Savepoint;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.ResourceHandling.TIA.DOLExternal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Symbols.IAPlus;
using Siemens.Welrator.Lang.Symbols.Internal.IAPlus;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Upgrade;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.BlockLogic.IecplDataCache;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.Support_interfaces;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.MakeProcess;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Upgrade;
using Siemens.Welrator.PlcLanguages.Upgrade.DeferredUpgrade.Common;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.IO;
using System.Linq;
using System.Xml;

using BlockCryptSession = Siemens.Welrator.PlcLanguages.BlockLogic.KnowHowProtection.BlockCryptSession;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using TimestampType = Siemens.Welrator.Lang.Model.Blocks.TimestampType;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    //###########################################################################################################
    /// <summary>
    /// abstract root class of all IEC Plus block types in the core, 
    /// implement some block functionalities that are shared by all block types
    /// and some abstract methods that should be overridden by a few block-types
    /// </summary>
    internal abstract class Block : BlockBase, IBlockInternal, IBlockUpgradeService, IUpdateAllCoreTextsAccessRights, IDelayedProjectUpgrade, IBrowsableExtender
    {
        #region RtP - Block dependent definitions

        /// <summary>
        /// Bit masks for the byte passed as "BitAttribute" to SetValueWithoutCommand; each tested
        /// bit maps to one BlockAttribute that is then set to true.
        /// </summary>
        protected const byte s_BitAttributeUnlinked = 0x01;
        protected const byte s_BitAttributeStandard = 0x02;
        protected const byte s_BitAttributePbk = 0x04;
        protected const byte s_BitAttributeNotLoadable = 0x08;
        protected const byte s_BitAttributeNonRetain = 0x20;
        protected const byte s_BitAttributeFBit = 0x40;

        /// <summary>
        /// Number of random bytes that EnableProtection encrypts into the "VerificationTag" expando
        /// attribute when the key version is SAESv3.
        /// </summary>
        protected const int c_VerificationTagSourceLength = 128;

        #endregion

        #region RtP - private vars for dispose pattern

        /// <summary>
        /// Makes Dispose idempotent, so the cleanup and the call to base.Dispose run only on the
        /// first call.
        /// </summary>
        bool m_Disposed = false;

        #endregion

        #region RtP - Private members

        /// <summary>
        /// Lets the compile-unit collection be garbage collected while the block is closed;
        /// InternalCompileUnits rebuilds it when the target is gone or the field is null.
        /// </summary>
        private WeakReference<CompileUnitCollection> m_CompileUnits;

        /// <summary>
        /// Non-null exactly while a compile-unit notification subscription exists; it pins the
        /// weakly referenced collection and keeps the id needed to unsubscribe.
        /// </summary>
        private CompileUnitSubscriptionInfo m_StrongRefCompileUnits;

        /// <summary>
        /// holds the compiler and compilersetting state of an object
        /// stores also the containing object (a block or an udt),
        /// because the state of the compiler setting collections
        /// is dependent of the containing block.
        /// </summary>
        CompilerSettingsContainer m_CompilerSettingsContainer;

        /// <summary>
        /// Backing field for IsSwitchToKhp; this class only stores it and hands it back.
        /// </summary>
        private bool m_IsSwitchToKhp;

        /// <summary>
        /// Created on first access by CurrentProtectionState, which also hooks SessionChanged;
        /// Dispose unhooks the handler before clearing the field.
        /// </summary>
        private ProtectionState m_CurrentProtectionState;

        /// <summary>
        /// Created lazily by CurrentWriteProtectionState and reused for the life of the block.
        /// </summary>
        private WriteProtectionState m_CurrentWriteProtectionState;

        /// <summary>
        /// Created lazily by CurrentTypeInstanceState; Dispose disposes and clears it.
        /// </summary>
        private TypeInstanceState m_CurrentTypeInstanceState;

        /// <summary>
        /// Created once from the resolved factory and then reused for every compile-unit collection
        /// that this block builds.
        /// </summary>
        private ICoreObjectNotificationBroker m_NotificationBroker;

        #endregion

        #region RtP - private constants

        /// <summary>
        /// Feedback source name passed to the UserException raised by
        /// CheckAutonumberAndNumberForOpennessImport.
        /// </summary>
        private const string s_FeedbackOpennessName = "FeedbackOpenness";

        /// <summary>
        /// Full attribute name, used both as a key in the initializer dictionary and as a
        /// property-container index.
        /// </summary>
        private const string s_NumberAttributeName = "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.Number";

        private const string s_AutoNumberAttributeName = "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.AutoNumber";

        #endregion

        #region RtP - protected methods

        /// <summary>
        /// Returns a cached link to the ISettingsService
        /// </summary>
        protected ISettingsService SettingsService
        {
            // Resolved through GetCommonService with the block's working context on every read;
            // SetRetentivityFromGlobalSettings reads the retain default through it.
            get
            {
                return GetCommonService<ISettingsService>(BlockWorkingContext);
            }
        }

        protected ICoreObjectNotificationBroker NotificationBroker
        {
            get
            {
                // The factory is resolved only on first use, and the broker is bound to the
                // context of the block's core object.
                if (m_NotificationBroker == null)
                {
                    var factory = BlockWorkingContext.DlcResolver.Get<ICoreObjectNotificationBrokerFactory>();
                    m_NotificationBroker = factory.Create(this.CoreObject.Context);
                }

                return m_NotificationBroker;
            }
        }

        #endregion

        #region RtP - Subclasses

        /// <summary>
        /// Pairs a collection with the id returned by its subscribe call, so
        /// UnsubscribeCompileUnitSubscription can cancel exactly that subscription; the constructor
        /// rejects a null collection.
        /// </summary>
        sealed class CompileUnitSubscriptionInfo
        {
            public CompileUnitSubscriptionInfo( CompileUnitCollection compileUnits, int notificationID )
            {
                if (compileUnits == null)
                {
                    throw new ArgumentNullException( paramName: nameof(compileUnits), message: "A valid, non null compile-unit collection needs to be provided!" );
                }

                CompileUnitCollection = compileUnits;
                NotificationID = notificationID;
            }

            public CompileUnitCollection CompileUnitCollection { get; }

            public int NotificationID { get; }
        }

        #endregion

        #region RtP - internal members

        /// <summary>
        /// Returns the live collection when the weak reference still has a target, after checking
        /// its consistency; otherwise it builds a new one. If the block is open, the new collection
        /// is subscribed at once, which also pins it. Example: ResetCompileUnits on an open block
        /// unsubscribes and clears the reference, so the next read creates and resubscribes a fresh
        /// collection without hitting the duplicate-subscription exception.
        /// </summary>
        internal virtual CompileUnitCollection InternalCompileUnits
        {
            get
            {
                CompileUnitCollection coll = null;

                if (m_CompileUnits != null)
                {
                    m_CompileUnits.TryGetTarget( out coll );
                }

                if (coll == null)
                {
                    coll = new CompileUnitCollection( this, IsOpen, NotificationBroker );
                    m_CompileUnits = new WeakReference<CompileUnitCollection>( coll );

                    if (IsOpen)
                    {
                        SubscribeCompileUnitNotification( coll );
                    }
                }
                else
                {
                    // A collection that survived in the weak reference may be out of step with the
                    // block, so it is checked before being handed out.
                    coll.CheckConsistency();
                }

                return coll;
            }
        }

        /// <summary>
        /// The explicit interface members below all forward to the same lazily created state
        /// objects as the internal properties.
        /// </summary>
        IProtectionState IBlockInternal.CurrentProtectionState => CurrentProtectionState;

        IIecplObjectWriteProtection IBlockInternal.CurrentWriteProtectionState => CurrentWriteProtectionState;

        IProtectionState IBlock.CurrentProtectionState => CurrentProtectionState;

        IIecplObjectWriteProtection IBlock.CurrentWriteProtectionState => CurrentWriteProtectionState;

        /// <summary>
        /// The first read creates the state and subscribes to its SessionChanged event, so later
        /// session changes resynchronise the compile-unit protection.
        /// </summary>
        internal ProtectionState CurrentProtectionState
        {
            get
            {
                if (m_CurrentProtectionState == null)
                {
                    m_CurrentProtectionState = new ProtectionState( this );
                    m_CurrentProtectionState.SessionChanged += CurrentProtectionState_SessionChanged;
                }

                return m_CurrentProtectionState;
            }
        }

        internal WriteProtectionState CurrentWriteProtectionState
        {
            get
            {
                // The null-coalescing assignment creates the object only once, on first access.
                return m_CurrentWriteProtectionState ?? (m_CurrentWriteProtectionState = new WriteProtectionState( this ));
            }
        }

        internal TypeInstanceState CurrentTypeInstanceState
        {
            get
            {
                return m_CurrentTypeInstanceState ?? (m_CurrentTypeInstanceState = new TypeInstanceState( this ));
            }
        }

        /// <summary>
        /// Reaches only a collection that already exists and never creates one; when the weak
        /// target has been collected, a session change does nothing.
        /// </summary>
        void CurrentProtectionState_SessionChanged()
        {
            CompileUnitCollection compileUnitCollection = null;

            m_CompileUnits?.TryGetTarget( out compileUnitCollection );

            compileUnitCollection?.SyncProtection();
        }

        #endregion

        #region RtP - virtual methods

        /// <summary>
        /// Refreshes the remaining program execution time in preparation for workmemory calculation.
        /// </summary>
        public virtual void RefreshWorkMemoryLength()
        {
        }

        #endregion

        #region RtP - IBlockBase implementation for shared core implementation and virtual methods

        /// <summary>
        /// Constructor for block-logics representing an existing core-object
        /// </summary>
        /// <param name="coreObject">Pass the object-frame core object of a block here</param>
        protected Block( ICoreObject coreObject, BlockClass blockType, int serviceCookie, bool isOnlineObject )
          : base( coreObject, blockType, serviceCookie, isOnlineObject )
        { }

        /// <summary>
        /// Order matters: the protection handler is unhooked and the type-instance state disposed
        /// before the compile-unit subscription is cancelled and the collection disposed.
        /// m_Disposed is set even when disposing is false, so base.Dispose runs once.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    if (m_CurrentProtectionState != null)
                    {
                        m_CurrentProtectionState.SessionChanged -= CurrentProtectionState_SessionChanged;
                        m_CurrentProtectionState = null;
                    }

                    m_CurrentTypeInstanceState?.Dispose();
                    m_CurrentTypeInstanceState = null;

                    // Cancels the subscription first so that ResetCompileUnits finds no strong
                    // reference left to release.
                    TryUnsubscribeCompileUnitSubscription();
                    ResetCompileUnits();

                    m_NotificationBroker = null;
                    m_CompilerSettingsContainer = null;
                }

                m_Disposed = true;

                base.Dispose( disposing );
            }
        }

        /// <summary>
        /// Tolerant variant for teardown paths, where there may be no subscription.
        /// </summary>
        void TryUnsubscribeCompileUnitSubscription()
        {
            if (m_StrongRefCompileUnits != null)
            {
                UnsubscribeCompileUnitSubscription();
            }
        }

        /// <summary>
        /// Strict variant: calling it without an active subscription throws
        /// InvalidOperationException, so callers that cannot know the state use
        /// TryUnsubscribeCompileUnitSubscription.
        /// </summary>
        void UnsubscribeCompileUnitSubscription()
        {
            if (m_StrongRefCompileUnits == null)
            {
                throw new InvalidOperationException( "There is no strong reference to the compile units. Thus there is no subscription available at all!" );
            }

            // Cancels by the stored id and then drops the strong reference, which leaves the
            // collection reachable only through the weak reference.
            m_StrongRefCompileUnits.CompileUnitCollection.UnsubscribeNotification( notificationId: m_StrongRefCompileUnits.NotificationID );

            m_StrongRefCompileUnits = null;
        }

        public void FireBlockDownloadedEvent()
        {
            // Raised without arguments; a null check means that having no subscriber is allowed.
            BlockDownloaded?.Invoke();
        }

        public bool IsLowLatencySupported()
        {
            // Needs a feature set that reports low-latency support, and the core object must not
            // be a failsafe object.
            bool isSupported = InternalFeatureSet != null && InternalFeatureSet.IsLowLatencySupported()
                    && !InternalUtilities.IsFailsafeObject( this.CoreObject );

            if (isSupported)
            {
                // Data blocks are excluded further when they carry the NoLink attribute, use the
                // UDB technology or are written in the Awl language.
                if (this is IDataBlock db
                        && (db.GetBlockAttribute( BlockAttribute.BlockAttributeNoLink ) || db.Technology == DataBlockTechnology.DataBlockTechnologyUDB
                             || db.Language == ProgrammingLanguage.Awl)
                       )
                {
                    isSupported = false;
                }
            }

            return isSupported;
        }

        public bool Has( ResourceType type )
        {
            // Bitwise test on the ResourceHandling flags. Example: with the LowLatency and
            // TechnologyObject flags both set, Has(ResourceType.LowLatency) is true, because the
            // AND result is non-zero.
            return (GeneralBlockSourceData.ResourceHandling & type) != 0;
        }

        #endregion

        #region RtP - IBlockInternal implementation for shared core implementation and virtual methods

        public event BlockDownloaded BlockDownloaded;

        /// <summary>
        /// Provides access to the network collection of this block
        /// </summary>
        public virtual ICompileUnitCollection CompileUnits
        {
            // Reading this creates the collection if none is alive, through InternalCompileUnits.
            get
            {
                return InternalCompileUnits;
            }
        }

        /// <summary>
        /// Get if not empty
        /// </summary>
        public virtual bool HasCompileUnits
        {
            get
            {
                // Even a plain emptiness check builds the collection when it is not cached.
                return (InternalCompileUnits.Count > 0);
            }
        }

        /// <summary>
        /// Destroy all networks, used if entire source is imported.
        /// </summary>
        public void ResetCompileUnits()
        {
            // Takes the weak target before unsubscribing, then disposes it; a collection that was
            // already collected is skipped by the null-conditional call.
            CompileUnitCollection coll = null;

            if (m_CompileUnits != null)
            {
                m_CompileUnits.TryGetTarget( out coll );
            }

            // Unsubscribing before disposal means an open block can build and subscribe a new
            // collection on its next access.
            TryUnsubscribeCompileUnitSubscription();

            coll?.Dispose();
            m_CompileUnits = null;
        }

        /// <summary>
        /// get true if symbolic access
        /// </summary>
        public override bool OnlySymbolicAccess
        {
            get
            {
                // Read straight from the general block source data each time; nothing is cached
                // here.
                return GeneralBlockSourceData.OnlySymbolicAccess;
            }
        }

        public override bool IsLockedInstanceOfLibraryUserType => this.CurrentTypeInstanceState.IsLockedInstanceOfLibraryUserType;

        /// <summary>
        /// True only for ProtectionMode.Complete on the core attributes, and not for block-copy
        /// know-how protection.
        /// </summary>
        public bool IsSystemKnowHowProtected => ICoreAttributes.Protection == ProtectionMode.Complete;

        Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal IBlockInternal.BlockInterface => this.BlockInterface;

        public virtual bool IsSwitchToKhp
        {
            get
            {
                return m_IsSwitchToKhp;
            }
            set
            {
                m_IsSwitchToKhp = value;
            }
        }

        public void SetAbsoluteName( string absoluteName )
        {
            // A null name is rejected, while an unparsable name or one for another block class is
            // ignored silently and leaves the number unchanged.
            if (absoluteName == null)
            {
                throw new ArgumentNullException( nameof( absoluteName ) );
            }

            BlockClass blockClass;
            ushort number;
            // The input is trimmed first, so leading or trailing whitespace does not make parsing
            // fail.
            bool result = BlockLookupUtil.TryParseBlockAddress( absoluteName.Trim(), out blockClass, out number );

            if (result == false)
            {
                return;
            }

            BlockClass currentBlockType = Blocktype;
            // A block of unknown type accepts the number from any parsed class; a typed block
            // accepts it only when the parsed class matches its own.
            if (currentBlockType != BlockClass.BlockClassUnknown && currentBlockType != blockClass)
            {
                return;
            }

            SetNumber( number );
        }

        #endregion

        #region RtP - Open / close handling

        protected override void DoOpen()
        {
            // The base open runs first, and then the compile units are fetched, creating them if
            // needed.
            base.DoOpen();

            var compileUnits = this.InternalCompileUnits;
            // Eventing is switched on before the subscription, and DoClose switches it off again.
            compileUnits.IsEventingActive = true;

            SubscribeCompileUnitNotification( compileUnits: compileUnits );

        }

        void SubscribeCompileUnitNotification( CompileUnitCollection compileUnits )
        {
            // Only renaming changes are observed; OnCompileUnitsChangedUpdateBl reacts to nothing
            // else.
            var nt = CompileUnitChangeTypes.Renaming;

            // At most one subscription may exist at a time, because a second one would overwrite
            // the stored id and could no longer be cancelled.
            if (m_StrongRefCompileUnits != null)
            {
                throw new InvalidOperationException( "There is already a strong reference to the compile units. This must not be the case if we subscribe to the notifications!" );
            }

            int notificationId = compileUnits.SubscribeForCompileUnitsOfBlock( NotificationType.Write, nt, OnCompileUnitsChangedUpdateBl );

            m_StrongRefCompileUnits = new CompileUnitSubscriptionInfo( compileUnits: compileUnits, notificationID: notificationId );

        }

        internal override void SubscribeBlockChangeUpdateNotification()
        {
            // Subscribes for write notifications that touch the Protection or Expando properties
            // of this block; OnBlockChangedUpdateBL handles them.
            var notificationService = this.NotificationServiceIecplObjects;

            INotificationDescriptor descriptor = ((IFactory<NotificationType, INotificationDescriptor>) notificationService)
                .Create( NotificationType.Write )

                .AddProperty( IecplProperty.Protection )
                .AddProperty( IecplProperty.Expando );

            this.BlockChangeUpdateSubscription = ((IInstanceObservationService<IIECPLObject, NotificationType, INotificationDescriptor, IObjectChanges<IIECPLObject>, ISubscription>) notificationService)
                .SubscribeForObject( this, descriptor, OnBlockChangedUpdateBL );
        }

        protected override void DoClose()
        {
            // Ident-manager registration, block notifications and core-object events are released
            // first, and the compile-unit subscription follows after them.
            UnregisterIdentManager();
            UnsubscribeBlockChangeReadNotification();
            UnsubscribeBlockChangeUpdateNotification();

            UnsubscribeCoreObjectEvents();

            // The collection is captured before unsubscribing, because
            // UnsubscribeCompileUnitSubscription clears m_StrongRefCompileUnits.
            CompileUnitCollection strongCompileUnits = (m_StrongRefCompileUnits != null) ? (m_StrongRefCompileUnits.CompileUnitCollection) : (null);

            UnsubscribeCompileUnitSubscription();

            strongCompileUnits.IsEventingActive = false;

            // Only offline blocks have their protection state locked on close.
            if (IsOnlineObject == false)
            {
                this.CurrentProtectionState.Lock();
            }
        }

        /// <summary>
        /// A block counts as a basic technology-object block when the TechnologyObject resource
        /// flag is set.
        /// </summary>
        public virtual bool IsBasicTOBlock => this.Has( ResourceType.TechnologyObject );

        #endregion

        #region RtP - Timestamp and dependecies

        /// <summary>
        /// Handles setting the different timestamps and dependent attributes
        /// for instance for compiler setting relevance, upload permission and so on.
        /// It does not directly set a timestamp.
        /// It stores a higher timestamp request as long no higher request appears.
        /// If the block is closed the timestamp is set.
        /// </summary>
        /// <param name="timestampRelevance"></param>
        public void SetFlushFlag( TimestampRelevance timestampRelevance )
        {
            // without access object the core object's attributes are not writeable
            var onlineObj = CoreObject.IsTypeOf( OnlineObjectData.FullName );
            // Online objects return at once, without setting the flush flag or any timestamp.
            if (onlineObj) return;

            // Once the flag is set, every later request is ignored until ResetFlushFlag, so the
            // first request in a cycle decides the timestamp. Example: UploadRelevantWrite
            // followed by NoUploadOrCompile_Write triggers only the load-relevant timestamp.
            if (FlushFlag)
            {
                return;
            }

            FlushFlag = true;
            // The access object is registered once per flush cycle, before any timestamp is
            // triggered.
            AccessObjectSupervisor.SetAccessObject( CoreObject );

            // Invalid and Close trigger no timestamp but still set the flag. Both upload-relevant
            // cases map to the load-relevant timestamp.
            switch (timestampRelevance)
            {
                case TimestampRelevance.Invalid:
                    break;
                case TimestampRelevance.NoUploadOrCompile_Write:
                    TriggerTimestamp( TimestampType.TimestampTypeModified );
                    break;
                case TimestampRelevance.NoUploadOrCompile_Open:
                    TriggerTimestamp( TimestampType.TimestampTypeCodeModified );
                    break;
                case TimestampRelevance.UploadRelevantWrite:
                    TriggerTimestamp( TimestampType.TimestampTypeLoadRelevantModified );
                    break;
                case TimestampRelevance.UploadRelevantOpen:
                    TriggerTimestamp( TimestampType.TimestampTypeLoadRelevantModified );
                    break;
                case TimestampRelevance.Close:
                    break;
                default:
                    break;
            }
        }

        public void ResetFlushFlag()
        {
            // Opens the next cycle, so the following SetFlushFlag call is processed again.
            FlushFlag = false;
        }

        #endregion

        #region RtP - Compiler settings

        /// <summary>
        /// Provides the compiler settings collections for commom properties.
        /// </summary>
        /// <returns></returns>
        public virtual ICompilerSettings GetCompilerSettings()
        {
            // Created once and kept until Dispose; the write and update-BL notification handlers
            // refresh its cache when code or compiler settings change.
            return m_CompilerSettingsContainer ?? (m_CompilerSettingsContainer = new CompilerSettingsContainer( this ));
        }

        public virtual ICompilerSettingsBlockLogic GetCompilerSettingsBlockLogic()
        {
            // A new wrapper is created on each call, unlike GetCompilerSettings, which caches its
            // container.
            return new CompilerSettingsBlockLogic( block: this );
        }

        #endregion

        #region RtP - language service provider

        /// <summary>
        /// implementation of ILanguageServiceProvider interface 
        /// </summary>
        public override object GetLanguageService( string serviceName )
        {
            // Services are matched by the full name of the interface type. Protection, write
            // protection and compile units return shared lazily created instances, while the
            // notification and protection services are created new on each request.
            if (serviceName == typeof( IDelayedProjectUpgrade ).FullName)
            {
                return this;
            }

            // Two interface names resolve to the same ProtectionState object.
            if (serviceName == typeof( IIecplObjectProtection ).FullName || serviceName == typeof( Siemens.Welrator.PlcLanguages.KnowHowProtection.IProtectionState ).FullName)
            {
                return CurrentProtectionState;
            }

            if (serviceName == typeof( IIecplObjectWriteProtection ).FullName)
            {
                return CurrentWriteProtectionState;
            }

            if (serviceName == typeof( INotificationServiceCompileUnits ).FullName)
            {
                // Handing out the notification service builds the compile-unit collection if none
                // is alive.
                return InternalCompileUnits;
            }

            if (serviceName == typeof( ICompileUnitNotificationService ).FullName)
            {
                return Siemens.Welrator.Lang.BlockLogic.Notification.CompileUnitNotificationService.Create(InternalCompileUnits);
            }

            if (serviceName == typeof( IBlockProtectionService ).FullName)
            {
                return new BlockProtectionService( this );
            }

            // Any name not matched here falls through to the base provider.
            return base.GetLanguageService( serviceName );
        }
        #endregion

        #region RtP - Block upgrade service

        bool IBlockUpgradeService.HasKhpUpgradePending()
        {
            // A block without a recorded know-how model version has no pending upgrade.
            var blockModelVersion = KhpBlockUtilities.GetKhpModelVersion( this.CoreObject );

            if (blockModelVersion == null)
            {
                return false;
            }

            // Blocks for which IsKhpBlockFromSmallerV13SP1 holds are never reported as pending;
            // GetKhpBlockModelVersionToUpgade would throw for them.
            if (KhpBlockUtilities.IsKhpBlockFromSmallerV13SP1( this.CoreObject ))
            {
                return false;
            }

            // Pending means that the recorded model version differs from ModelVersions.Current.
            return blockModelVersion != ModelVersions.Current;
        }

        bool IBlockUpgradeService.Upgrade()
        {
            // Only block-copy protection, or Complete protection with a non-empty password,
            // qualifies, and only while the protection session is unlocked; every other case
            // returns false.
            ProtectionMode protection = this.CurrentProtectionState.Protection;

            if (protection == ProtectionMode.KnowHowBlockCopyProtection ||
                 (protection == ProtectionMode.Complete && !string.IsNullOrEmpty( this.ICoreAttributes.Password )))
            {
                if (CurrentProtectionState.IsUnlocked)
                {
                    var cryptSession = (BlockCryptSession) CurrentProtectionState.Session;

                    // Timestamp changes are locked out, so the decrypt–upgrade–encrypt round trip
                    // does not show up as a modification.
                    using (this.TimeStamps.LockoutChanges())
                    {
                        // Get old password identifier. To preserve it after the block is upgraded.
                        string passwordIdentifier = (string) GetExpandoBlockAttribute( "PasswordId" );

                        // An empty identifier becomes null, so EnableProtection writes no
                        // "PasswordId" attribute for it.
                        if (string.IsNullOrEmpty( passwordIdentifier ))
                        {
                            passwordIdentifier = null;
                        }

                        // Protection is removed with the current session, the block is upgraded
                        // under a temporary no-crypt session, and then the same mode is re-enabled
                        // with the same session and identifier.
                        DisableProtection( cryptSession );

                        using (this.CurrentProtectionState.GetTemporaryNoCryptSession())
                        {
                            UpgradeUnlockedKhpBlock();
                        }

                        // The upgraded model version is recorded only when re-enabling protection
                        // succeeds.
                        if (EnableProtection( protection, cryptSession, passwordIdentifier ))
                        {
                            SetExpandoBlockAttribute( "KHP_BLOCK_MODEL_VERSION", this.CoreObject.GetObjectType().Version.ToString() );
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        void IDelayedProjectUpgrade.UpgradeBlockIfRequired( IBlock block )
        {
            // The upgrade service is resolved through this block's own language services, and
            // IBlockUpgradeService is implemented by this class.
            var blockUpgradeService = this.GetLanguageService<IBlockUpgradeService>();

            if (blockUpgradeService != null && blockUpgradeService.HasKhpUpgradePending() )
            {
                // Unprotected blocks are upgraded directly and their model version recorded;
                // protected blocks go through Upgrade, which needs an unlocked session, and a
                // false result from it throws BlockLogicException.
                if (this.CurrentProtectionState.Protection == ProtectionMode.None)
                {
                    UpgradeUnlockedKhpBlock();
                    SetExpandoBlockAttribute( "KHP_BLOCK_MODEL_VERSION", this.CoreObject.GetObjectType().Version.ToString() );
                }
                else
                {
                    if (((IBlockUpgradeService) this).Upgrade() == false)
                    {
                        throw new BlockLogicException( "delayed upgrade did not succeed." );
                    }
                }
            }
        }

        #endregion

        #region RtP - Xml Documentation exchange

        protected void PostOperationsAfterImportXml( ImportFlags flags, Version exportVersion )
        {
            // Text access rights are refreshed first, so imported comments get the constant or
            // writable state that matches the protection.
            UpdateAllCoreTextAccessRights();

            // Set the date are no mask were read (disable visibility will auto-set these anyway)
            TriggerTimestamp( TimestampType.TimestampTypeModified );

            // Marks the block's interface for make after the import.
            MakeUtilities.SetMakeInterface( CoreObject, true );

            // The block itself acts as the property container, and its indexer returns adapters by
            // property name.
            IPropertyContainerExtender pce = (IPropertyContainerExtender)this;

            // The Name adapter fires a change with a null value and, when it is an
            // IIecplPropertyAdapter, is made writable.
            if (pce["Name"] is IPropertyAdapterExtend adapter)
            {
                adapter.FirePropertyChangedEvent( null );
                (adapter as IIecplPropertyAdapter)?.SetReadOnly( false );
            }

            if (pce["PlcLanguages.BlockLogic.Block.AbsoluteName"] is IPropertyAdapterExtend adapter2)
            {
                adapter2.FirePropertyChangedEvent( null );
            }

            // Any extra icon left over from the imported data is cleared.
            IPropertyAdapter extraIconAdapter = pce["ExtraIcon"];
            if (extraIconAdapter != null)
            {
                extraIconAdapter.PropertyValue = null;
            }

            HookingContext hookingContext;

            // The New import flag selects the New hook context; every other import runs the Import
            // hook.
            if ((flags & ImportFlags.New) != 0)
            {
                hookingContext = HookingContext.New;
            }
            else
            {
                hookingContext = HookingContext.Import;
            }

            InternalUtilities.ExecuteCreateHook( this, hookingContext );

            // The delayed upgrade runs last, after the create hook has seen the imported state.
            DoDelayedUpgradeIfNecessary( flags, exportVersion );
        }

        #endregion

        #region RtP - The text access rights do not reflect the part access mechanism on default

        public void UpdateAllCoreTextAccessRights()
        {
            // Texts become constant when the block is know-how protected, a system block or a
            // locked instance of a library user type.
            UpdateAllCoreTextAccessRights( isConstant: (this.IsKnowHowProtected || this.IsSystem || this.IsLockedInstanceOfLibraryUserType), isInternal: (false) );
        }

        void UpdateAllCoreTextAccessRights( bool isConstant, bool isInternal )
        {
            // The flags go to the block's core attributes and its source comment, and then to each
            // compile unit.
            CommentUtilities.SetCommentAccessFlags( CoreAttributes, isConstant, isInternal );
            CommentUtilities.SetCommentAccessFlags( GeneralBlockSourceData.Comment, isConstant, isInternal );

            // Reading CompileUnits builds the collection if needed, so this loop covers every
            // compile unit even on a closed block.
            if (this.CompileUnits != null)
            {
                foreach (IUpdateAllCoreTextsAccessRights compileUnit in this.CompileUnits.Cast<IUpdateAllCoreTextsAccessRights>())
                {
                    (compileUnit).UpdateAllCoreTextAccessRights();
                }
            }
        }

        #endregion

        #region RtP - Access Object Control, When Compile Relevant Edit Values

        /// <summary>
        /// Creates an instance of the BlockOpenModeProvider
        /// </summary>
        /// <returns>The container instance</returns>
        protected override OpenModeProviderBase CreateOpenModeProvider()
        {
            // The ident consistency manager is loaded by its DLC id and handed to the provider
            // together with block-level open-mode caching.
            IIdentConsistencyManager managersSession = BlockWorkingContext.DlcManager.LoadByDlcId<IIdentConsistencyManager>( Utilities.DlcIds.Iecpl.Frame.IdentConsistencyManager );
            return new BlockOpenModeProvider<Block>( this, OpenModeCaching.Block, managersSession, this );
        }

        #endregion

        #region RtP - ILanguageServiceProvider implementation

        /// <summary>
        /// create the language service container
        /// </summary>
        /// <returns>The language service container instance</returns>
        protected override LanguageServiceContainer CreateLanguageServiceContainer()
        {
            // Language services of every block type share the container name "CodeBlock".
            return new LanguageServiceContainer( "CodeBlock" );
        }
        #endregion

        #region RtP - KnowHow-Protection

        EncryptionModes DetermineEncryptionMode()
        {
            // SAESv3 is the default when no classifier overrides it.
            int encryptionMode = (int) EncryptionModes.SAESv3;

            var classifier = this.GetCommonService<IClassifier>( BlockWorkingContext );

            // A "KHProtectionLevel" domain property on the classifier overrides the default with
            // its integer value.
            if (classifier != null && classifier.HasDomainProperty( this, "KHProtectionLevel" ) == ClassifierResult.Ok)
            {
                encryptionMode = (int) classifier.GetDomainPropertyValue( this, "KHProtectionLevel" );
            }
            else if (InternalFeatureSet != null && encryptionMode != (int) EncryptionModes.SAESv3)
            {
                encryptionMode = (int) InternalFeatureSet.GetKnowHowProtectionLevel();
            }

            // Only the three known modes are accepted. Example: a classifier value equal to
            // (int)EncryptionModes.SAESv2 yields SAESv2, while any other value throws
            // NotSupportedException.
            switch (encryptionMode)
            {
                case (int) EncryptionModes.SAESv1:
                    return EncryptionModes.SAESv1;
                case (int) EncryptionModes.SAESv2:
                    return EncryptionModes.SAESv2;
                case (int) EncryptionModes.SAESv3:
                    return EncryptionModes.SAESv3;
                default:
                    throw new NotSupportedException();
            }
        }

        ProtectionMode DetermineProtectionMode()
        {
            // Blocks that the classifier marks with the "SystemKHP" domain property get Complete
            // protection; all others get block-copy know-how protection.
            var classifier = this.GetCommonService<IClassifier>( BlockWorkingContext );

            if (classifier != null && classifier.HasDomainProperty( this, "SystemKHP" ) == ClassifierResult.Ok)
            {
                return ProtectionMode.Complete;
            }

            return ProtectionMode.KnowHowBlockCopyProtection;
        }

        internal bool EnableKnowHowProtection( ProtectionMode protectionMode, System.Security.SecureString userPassword )
        {
            // Fills in the encryption mode and keeps the protection mode given by the caller.
            var encryptionMode = DetermineEncryptionMode();
            return EnableKnowHowProtection( protectionMode, userPassword, encryptionMode );
        }

        internal bool EnableKnowHowProtection( System.Security.SecureString userPassword )
        {
            // Fills in both modes from the classifier and the defaults.
            var encryptionMode = DetermineEncryptionMode();
            var protectionMode = DetermineProtectionMode();
            return EnableKnowHowProtection( protectionMode, userPassword, encryptionMode );
        }

        internal bool EnableKnowHowProtection( IdentifiedSecureString identifiedPassword )
        {
            // Same as the password overload, but keeps the identified password so that its id is
            // stored.
            var encryptionMode = DetermineEncryptionMode();
            var protectionMode = DetermineProtectionMode();
            return EnableKnowHowProtection( protectionMode, identifiedPassword, encryptionMode );
        }

        internal bool EnableKnowHowProtection( ProtectionMode protectionMode, System.Security.SecureString userPassword, EncryptionModes encryptionMode )
        {
            // Only an empty password is rejected here; a null password is passed on to
            // CreateCryptSession unchanged.
            if (userPassword?.Length == 0)
            {
                return false;
            }

            // The change state is captured before flushing and encrypting, so PostActivateKhp can
            // restore the compile-needed flags from it.
            ChangeState originalCompileState = CurrentChangeState;
            var protectionService = new BlockProtectionService(this);
            var protectionInfo = ProtectionInfo.CreateFromBlock(this);

            // The session is created for encryption and disposed at the end of the using block.
            // Any failure returns before PostActivateKhp and the fingerprint invalidation, so
            // those run only after a successful activation.
            using (BlockCryptSession cryptSession = protectionService.CreateCryptSession(protectionInfo, userPassword, encryptionMode, true))
            {
                if (cryptSession.ErrorState != BlockCryptSession.ErrorStates.NoError)
                {
                    return false;
                }

                PreActivateKhp( protectionMode );

                if (ActivateKhp( cryptSession, protectionMode ) == false)
                {
                    return false;
                }
            }

            PostActivateKhp( originalCompileState );

            CoreObject.InvalidateFingerprint( FingerprintId.General );

            return true;
        }

        internal bool EnableKnowHowProtection( ProtectionMode protectionMode, IdentifiedSecureString identifiedPassword, EncryptionModes encryptionMode )
        {
            // Rejects an identified password whose secure string is empty.
            if (identifiedPassword.SecureStringValue?.Length == 0)
            {
                return false;
            }

            ChangeState originalCompileState = CurrentChangeState;
            var protectionService = new BlockProtectionService(this);
            var protectionInfo = ProtectionInfo.CreateFromBlock(this);
            // This id is stored as the "PasswordId" expando attribute once protection is enabled.
            string sourceStringId = identifiedPassword.StringId; // StringId of the selected identified password

            using (BlockCryptSession cryptSession = protectionService.CreateCryptSession( protectionInfo, identifiedPassword.SecureStringValue, encryptionMode, true))
            {
                if (cryptSession.ErrorState != BlockCryptSession.ErrorStates.NoError)
                {
                    return false;
                }

                PreActivateKhp( protectionMode );

                // Activate the KnowHow-Protection
                if (ActivateKhp( cryptSession, protectionMode, passwordIdentifier: sourceStringId ) == false)
                {
                    return false;
                }
            }

            PostActivateKhp( originalCompileState );

            CoreObject.InvalidateFingerprint( FingerprintId.General );

            return true;
        }

        void PreActivateKhp( ProtectionMode protectionMode )
        {
            // Pending edits are flushed so that the content being encrypted is complete.
            this.Flush();

            // For block-copy protection only, the Code and Comments fingerprints are updated while
            // the content is still unencrypted.
            var ufp = (protectionMode == ProtectionMode.KnowHowBlockCopyProtection) ? (CoreObject.GetService<IUpdateFingerprints>()) : (null);

            if (ufp != null)
            {
                ufp.Update( FingerprintId.Code );
                ufp.Update( FingerprintId.Comments );
            }
        }

        bool ActivateKhp( BlockCryptSession cryptSession, ProtectionMode protectionMode, string passwordIdentifier = null )
        {
            // Code-fingerprint invalidation is locked out while the compile units are being
            // encrypted.
            using (FingerprintInvalidationLockout.CreateCodeFingerprintInvalidationLockout( this.BlockWorkingContext, this.CoreObject, true ))
            {
                if (EncryptionStep( cryptSession, protectionMode, passwordIdentifier ) == false)
                {
                    return false;
                }
            }

            // After encryption, the block's protection state gets write access with no crypt
            // session.
            CurrentProtectionState.SetAccessRight( AccessRight.Write, BlockCryptSession.NoCryptSession );
            return true;
        }

        bool EncryptionStep( BlockCryptSession cryptSession, ProtectionMode protectionMode, string passwordIdentifier = null )
        {
            // Encrypts the compile units and writes the protection attributes; a failure there
            // stops the step.
            if (EnableProtection( protectionMode, cryptSession, passwordIdentifier ) == false)
            {
                return false;
            }

            // The MAC is set again through the crypt session only when the loadable binary is a
            // PlusLoadableBinary that already has one.
            var adapter = LoadableBinary as PlusLoadableBinary;

            // From AAO on KHP-shared-interface, the LoadableBinary can be PlusLoadableBinary only.
            if (adapter != null && adapter.MAC != null)
            {
                if (adapter.SetMAC( adapter.MAC, cryptSession ) == false)
                {
                    return false;
                }
            }

            return true;
        }

        void PostActivateKhp( ChangeState originalCompileStatus )
        {
            // The common steps run first, then the hook that derived block types can override.
            PostActivateKhpCommon( originalCompileStatus );
            PostActivateKhpSpecific( originalCompileStatus );
        }

        void PostActivateKhpCommon( ChangeState originalCompileStatus )
        {
            // Only a block that was runnable before protection gets its compile artifacts taken
            // from that state and its make flag cleared.
            if (originalCompileStatus == ChangeState.Runnable)
            {
                GeneralBlockSourceData.CompileArtifacts = originalCompileStatus.ToCompileNeededFor();
                MakeUtilities.SetMakeBlock( CoreObject, false );
            }

            // Every instance data block has its make-body flag cleared.
            foreach (IDataBlock db in InstanceDBs)
            {
                (db as IIECPLObject).BuildInfo.SetMakeBody( false );
            }

            // Save expando with master data for upgrading blocks
            SetExpandoBlockAttribute( Constants.AttributeOriginalKhpBlockModelVersion, this.CoreObject.GetObjectType().Version.ToString() );
        }

        /// <summary>
        /// This is a hook for derived block classes specific knowhow-protection handling before logigic that is common to all block types.
        /// </summary>
        /// <param name="originalCompileStatus"></param>
        protected virtual void PostActivateKhpSpecific( ChangeState originalCompileStatus ) { }

        internal bool ChangePassword( System.Security.SecureString currentPassword, System.Security.SecureString newPassword )
        {
            // Short-circuits, so the new password is applied only when disabling with the current,
            // checked password succeeded; the protection mode is determined again rather than kept
            // from before.
            return (DisableKnowHowProtection( currentPassword, true ) && EnableKnowHowProtection( newPassword ));
        }

        internal bool ChangePassword( System.Security.SecureString currentPassword, IdentifiedSecureString newPassword )
        {
            return (DisableKnowHowProtection( currentPassword, true ) && EnableKnowHowProtection( newPassword ));
        }

        internal bool DisableKnowHowProtection( System.Security.SecureString userPassword, bool checkPassword = true )
        {
            // Only an empty password is rejected; null is passed on.
            if (userPassword?.Length == 0)
            {
                return false;
            }

            ChangeState originalCompileStatus = CurrentChangeState;
            var protectionService = new BlockProtectionService(this);
            var protectionInfo = ProtectionInfo.CreateFromBlock(this);

            // The session uses the encryption version stored in the block's protection info
            // instead of DetermineEncryptionMode, so a block protected with another mode can still
            // be opened.
            using (BlockCryptSession cryptSession = protectionService.CreateCryptSession(protectionInfo, userPassword, protectionInfo.Version, checkPassword))
            {
                if (cryptSession.ErrorState != BlockCryptSession.ErrorStates.NoError)
                {
                    return false;
                }

                PreDeactivateKhp();

                if (DeactivateKhp( cryptSession ) == false)
                {
                    return false;
                }
            }

            // Runs only after the session is disposed and only when deactivation succeeded.
            PostDeactivateKhp( originalCompileStatus );

            CoreObject.InvalidateFingerprint( FingerprintId.General );

            return true;
        }

        void PreDeactivateKhp()
        {
            // Pending edits are flushed before decryption.
            this.Flush();
        }

        bool DeactivateKhp( BlockCryptSession cryptSession )
        {
            // The MAC is read through the crypt session while the block is still protected,
            // because afterwards it can only be written back without a session.
            byte[] oldMac = null;
            PlusLoadableBinary adapter = null;

            if (LoadableBinary != null)
            {
                adapter = LoadableBinary as PlusLoadableBinary;

                if (adapter?.MAC != null)
                {
                    oldMac = adapter.GetMAC( cryptSession );
                }
            }

            // Decrypts the compile units and removes the protection attributes.
            if (DisableProtection( cryptSession ) == false)
            {
                return false;
            }

            // When there was no binary or no MAC, success depends only on DisableProtection.
            if (adapter != null)
            {
                if (oldMac != null)
                {
                    return adapter.SetMAC( oldMac );
                }
            }

            return true;
        }

        void PostDeactivateKhp( ChangeState originalCompileState )
        {
            PostDeactivateKhpCommon( originalCompileState );
            PostDeactivateKhpSpecific( originalCompileState );
        }

        void PostDeactivateKhpCommon( ChangeState originalCompileState )
        {
            // After download, compile is needed if the offline block was switch to KHP after Compile All (IBlock.IsSwitchToKhp = true).
            bool toCompile = GetExpandoBlockAttribute( Constants.AttributeOriginalOutOfDate ) != null;
            // The expando attribute is read and removed in one pass, so it forces at most one
            // recompile.
            RemoveExpandoBlockAttribute( Constants.AttributeOriginalOutOfDate );

            // Upgrades the now unprotected block to the current model version; this throws when
            // the "KHP_BLOCK_MODEL_VERSION" attribute is missing.
            UpgradeUnlockedKhpBlock();

            // Example: state Runnable plus an "original out of date" attribute becomes
            // SourceModified, so compile artifacts are marked as needed.
            if ((toCompile == true) && (originalCompileState == ChangeState.Runnable))
            {
                // Set the compile needed after the Khp is deactivated in case of IBlock.IsSwitchToKhp.
                originalCompileState = ChangeState.SourceModified;
            }

            GeneralBlockSourceData.CompileArtifacts = originalCompileState.ToCompileNeededFor();

            // Leaves the protection state with no access and no crypt session.
            CurrentProtectionState.SetAccessRight( AccessRight.NoAccess, BlockCryptSession.NoCryptSession );

            CoreObject.InvalidateFingerprint( FingerprintId.General );

            RemoveExpandoBlockAttribute( IecplExpandoAttributes.OriginalFamilyProtection );

            // remove expando attribute that decodes in which model version to decode new protected PLUS block data 
            RemoveExpandoBlockAttribute( Constants.AttributeOriginalKhpBlockModelVersion );

            // Every instance data block has its make-body flag cleared, as in activation.
            foreach (IDataBlock db in InstanceDBs)
            {
                (db as IIECPLObject).BuildInfo.SetMakeBody( false );
            }

            // remove expando attribute that tells if the interface offsets need to be rebuild after a Compile All operation on a tag table
            var forceRebuildOffset = GetExpandoBlockAttribute( Constants.AttributeForceRebuildOffsets );
            // Offsets are reset only when the attribute is present and true; a stored false value
            // stays in place.
            if (forceRebuildOffset != null && (Boolean) forceRebuildOffset)
            {
                BlockInterface.ResetOffsets();
                RemoveExpandoBlockAttribute( Constants.AttributeForceRebuildOffsets );
            }
        }

        /// <summary>
        /// This is a hook for derived block classes specific knowhow-protection handling after logigic that is common to all block types.
        /// </summary>
        /// <param name="originalCompileStatus"></param>
        protected virtual void PostDeactivateKhpSpecific( ChangeState originalCompileStatus ) { }

        #endregion

        #region RtP - generic get/set

        /// <summary>
        /// Getter/setter method for low latency property
        /// </summary>
        protected bool LowLatency
        {
            // Reads the LowLatency bit of ResourceHandling.
            get
            {
                return Has( ResourceType.LowLatency );
            }

            set
            {
                // Sets or clears only the LowLatency bit and keeps the other flags. Example: flags
                // TechnologyObject|LowLatency set to false become TechnologyObject.
                GeneralBlockSourceData.ResourceHandling = value ? GeneralBlockSourceData.ResourceHandling | ResourceType.LowLatency : GeneralBlockSourceData.ResourceHandling & ~ResourceType.LowLatency;
            }
        }

        /// <summary>
        /// Set value of a member with checks for modifications of timestamps. Used when migrating
        /// or when the old XML api is used.
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="newValue"></param>
        protected override void SetValueWithoutCommand( string attribute, object newValue )
        {
            // A null value leaves the attribute unchanged, whatever its name.
            if (newValue == null)
            {
                return; //skip attributes where no new value was submitted
            }

            // The string form is used by the branches that accept text; for non-string values it
            // is null.
            var stringVal = newValue as string;

            switch (attribute)
            {
                case "XMLInterface":
                    SetInterfaceXml( stringVal );
                    break;

                case "BitAttribute":
                    // Only byte values are handled, and each tested bit can only set an attribute
                    // to true, never clear it. Example: 0x06 has the unlinked bit clear, so NoLink
                    // is set, and the standard and Pbk bits set StandardType and Pbk.
                    if (newValue is byte bitAttributes)
                    {
                        if ((bitAttributes & s_BitAttributeUnlinked) == 0)
                        {
                            SetBlockAttribute( BlockAttribute.BlockAttributeNoLink, true );
                        }

                        if ((bitAttributes & s_BitAttributeStandard) != 0)
                        {
                            SetBlockAttribute( BlockAttribute.BlockAttributeStandardType, true );
                        }

                        if ((bitAttributes & s_BitAttributePbk) != 0)
                        {
                            SetBlockAttribute( BlockAttribute.BlockAttributePbk, true );
                        }

                        if ((bitAttributes & s_BitAttributeNotLoadable) != 0)
                        {
                            SetBlockAttribute( BlockAttribute.BlockAttributeNotLoadable, true );
                        }

                        if ((bitAttributes & s_BitAttributeNonRetain) != 0)
                        {
                            SetBlockAttribute( BlockAttribute.BlockAttributeNoRetain, true );
                        }

                        if ((bitAttributes & s_BitAttributeFBit) != 0)
                        {
                            SetBlockAttribute( BlockAttribute.BlockAttributeFBit, true );
                        }
                    }
                    break;

                case "AutoNumber":
                // Both names are treated the same, and the bool cast throws InvalidCastException
                // for any other type. Nothing happens when the value is unchanged; otherwise the
                // timestamp, fingerprint, "PreferablyRenumbered" expando and change event are
                // updated, the event using the incoming attribute name.
                case "Renumbering":
                    {
                        var val2 = (bool) newValue;

                        if (AutoNumber != val2)
                        {
                            AutoNumber = val2;

                            TriggerTimestamp( TimestampType.TimestampTypeModified );

                            CoreObject.InvalidateFingerprint( FingerprintId.General );

                            if (val2)
                            {
                                SetExpandoBlockAttribute( "PreferablyRenumbered", true );
                            }
                            else
                            {
                                RemoveExpandoBlockAttribute( "PreferablyRenumbered" );
                            }

                            FirePropertyChangedEvent( "PlcLanguages.BlockLogic.Block", attribute );
                        }

                        break;
                    }

                case "LowLatency":
                    {
                        // Unlike AutoNumber, this branch is always applied, even when the value is
                        // unchanged, and the work memory length is refreshed after the flag
                        // changes.
                        LowLatency = (bool) newValue;

                        TriggerTimestamp( TimestampType.TimestampTypeModified );
                        RefreshWorkMemoryLength();

                        FirePropertyChangedEvent( "PlcLanguages.BlockLogic.Block", "LowLatency" );

                        CoreObject.InvalidateFingerprint( FingerprintId.General );
                        break;
                    }

                case "NumericLanguage":
                    {
                        // Only int values are accepted, and they are cast to the language enum;
                        // the language is written only when it differs.
                        if (newValue is int val1)
                        {
                            if (Language != (ProgrammingLanguage) val1)
                            {
                                Language = (ProgrammingLanguage) val1;
                            }
                        }

                        break;
                    }

                case "StructureModifiedDate":
                    {
                        if (stringVal != null)
                        {
                            // The XML date string is parsed as UTC; a malformed string throws
                            // FormatException.
                            TimestampData.StructureModified = XmlConvert.ToDateTime( stringVal, XmlDateTimeSerializationMode.Utc );
                        }

                        break;
                    }

                case "ParameterModifiedDate":
                    {
                        if (stringVal != null)
                        {
                            TimestampData.ParameterModified = XmlConvert.ToDateTime( stringVal, XmlDateTimeSerializationMode.Utc );
                        }

                        break;
                    }

                case "DosType":
                case "BlockType":
                    {
                        // The numeric or enum form sets the type, the subtype text and the
                        // absolute name, built from the class name and the current number. A block
                        // whose type is already known ignores the value.
                        if (newValue is BlockClass || newValue is int)
                        {
                            var blockClass = (BlockClass) newValue;

                            if (Blocktype != BlockClass.BlockClassUnknown)
                            {
                                // The Blocktype may not be changed for any existing block
                                return;
                            }

                            SetBlockType( blockClass );
                            string subType = blockClass.ToString();
                            CoreAttributes.Subtype = subType;

                            SetAbsoluteName( subType + Number );
                        }
                        else
                        {
                            if (stringVal != null)
                            {
                                // The string form goes through Enum.Parse, which throws for an
                                // unknown name before the existing-type check runs.
                                var blockType = (BlockClass) Enum.Parse( typeof( BlockClass ), stringVal );

                                if (Blocktype != BlockClass.BlockClassUnknown)
                                {
                                    // The Blocktype may not be changed for any existing block
                                    return;
                                }

                                SetBlockType( blockType );

                                SetAbsoluteName( stringVal + Number );
                            }
                        }

                        break;
                    }

                case "CompilerSettings":
                    {
                        if (stringVal != null)
                        {
                            // Compiler settings are imported from the serialized string by the
                            // extension helper.
                            CompilerSettingsExtensions.ImportCompilerSettings( this, stringVal );
                        }

                        break;
                    }

                case "LoadRelevantModifiedDate":
                    {
                        if (stringVal != null)
                        {
                            TimestampData.LoadRelevantModified = XmlConvert.ToDateTime( stringVal, XmlDateTimeSerializationMode.Utc );
                        }

                        break;
                    }
                case "OnlySymbolicAccess":
                    {
                        // Accepts bool or string; a string other than a bool literal throws from
                        // bool.Parse. A successful update invalidates the fingerprint and clears
                        // the make flag.
                        if (EvalToBool( newValue, out bool val3 ))
                        {
                            SetBlockAttribute( BlockAttribute.OnlySymbolicAccess, val3 );

                            CoreObject.InvalidateFingerprint( FingerprintId.General );

                            SetMakeBlock( false );
                        }

                        break;
                    }
                case "Optimization":
                    {
                        // Applied only when the current engineering version is at least
                        // ProjectVersionConstants.V16_00 and IsOpennessExportOrImportMode reports
                        // false; otherwise the value is ignored.
                        if (EngineeringVersion.GetCurrentVersion().CompareTo( ProjectVersionConstants.V16_00 ) >= 0 &&
                                OpnsStaticHelper.IsOpennessExportOrImportMode( this.BlockWorkingContext ) == false )
                        {
                            var val = OptimizationMapper.OptimizationToBool( (Optimization) newValue );

                            if (EvalToBool( val, out bool val4 ))
                            {
                                SetBlockAttribute( BlockAttribute.OnlySymbolicAccess, val4 );

                                CoreObject.InvalidateFingerprint( FingerprintId.General );

                                SetMakeBlock( false );
                            }
                        }
                        break;
                    }
                case "InterfaceChecksum":
                    {
                        // Only uint values are accepted, and writing the stored checksum again is
                        // skipped, so no change event fires for it.
                        if (newValue is uint val1)
                        {
                            object oldValue = GetExpandoBlockAttribute( "InterfaceChecksum" );
                            if (oldValue != null && val1 == (uint) oldValue)
                            {
                                // no need to set the same checksum again
                                break;
                            }

                            SetExpandoBlockAttribute( "InterfaceChecksum", val1 );

                            FirePropertyChangedEvent( "PlcLanguages.BlockLogic.Block", "InterfaceCheckSum" );
                        }
                        break;
                    }

                case "BlockChecksum":
                    {
                        // Same rule as the interface checksum, but for int values.
                        if (newValue is int val1)
                        {
                            object oldValue = GetExpandoBlockAttribute( "BlockChecksum" );
                            if (oldValue != null && val1 == (int) oldValue)
                            {
                                // no need to set the same checksum again
                                break;
                            }

                            SetExpandoBlockAttribute( "BlockChecksum", val1 );

                            FirePropertyChangedEvent( "PlcLanguages.BlockLogic.Block", "BlockChecksum" );
                        }
                        break;
                    }

                default:
                    // Attributes not handled here are passed to the base implementation.
                    base.SetValueWithoutCommand( attribute, newValue );
                    break;
            }
        }

        protected static bool EvalToBool( object value, out bool newValue )
        {
            // Returns true with the value for bool and for parsable strings. A string that is not
            // "true" or "false", ignoring case, throws FormatException from bool.Parse, and any
            // other type gives false with a false result.
            if (value is bool)
            {
                newValue = (bool) value;
            }
            else if (value is string)
            {
                newValue = bool.Parse( (string) value );
            }
            else
            {
                newValue = false;
                return false;
            }
            return true;
        }

        private void SetInterfaceXml( string iXml )
        {
            // A null interface string is ignored.
            if (iXml == null)
            {
                return;
            }

            // The XML is decoded first and then handed to the classic migration import of the
            // block interface; when no such service exists, nothing is imported.
            iXml = CompileUnitSerializer.DecodeXml( iXml );

            var interfaceImport = BlockInterface.GetService<Siemens.Welrator.Lang.PLInternal.BlockInterface.IClassicMigrationImport>();

            if (interfaceImport != null)
            {
                interfaceImport.ImportInterface( iXml );
            }
        }

        protected override void OnBlockChangedUpdateBL( IObjectChanges<IIECPLObject> changes )
        {
            if (changes == null)
            {
                throw new ArgumentNullException( nameof(changes) );
            }

            // We can only guarantuee that we are called on our context if the opposite context has already been torn down
            // A good example for this the the Close() method. On close we unsubscribe our notification!
            if (this.CoreObject == null)
            {
                // A null core object means the block has been torn down, so the notification is
                // dropped.
                return;
            }

            bool controlConsistency = false;

            // Only changes to this block's own core object count, and only on the Protection or
            // Expando properties.
            foreach (IObjectChange<IIECPLObject> objChanges in changes.GetObjectChanges())
            {
                if (objChanges.ChangedObject.CoreObject == this.CoreObject)
                {
                    foreach (IPropertyDescription description in objChanges.Changes.Properties)
                    {
                        switch ((IecplProperty.Is) description.PropertyId)
                        {
                            case IecplProperty.Is.Protection:
                            case IecplProperty.Is.Expando:
                                {
                                    controlConsistency = true;
                                    break;
                                }
                        }
                    }
                }
            }

            // The protection state is rebuilt only when one of those properties changed and the
            // state no longer matches the block.
            if (controlConsistency && this.CurrentProtectionState.IsConsistentWithBlock() == false)
            {
                this.CurrentProtectionState.MakeConsistentWithBlock( true );
            }
        }

        protected void OnCompileUnitsChangedUpdateBl(
            NotificationType notificationType,
            CompileUnitChangeTypes compileUnitChangeTypes,
            ICompileUnitChanges compileUnitChanges )
        {
            if (compileUnitChanges == null)
            {
                throw new ArgumentNullException( nameof(compileUnitChanges) );
            }

            // Only renaming changes are handled, matching the subscription in
            // SubscribeCompileUnitNotification.
            if ((compileUnitChangeTypes & CompileUnitChangeTypes.Renaming) != 0)
            {
                // When protection is consistent, each compile unit of the live collection resyncs
                // its cached XML data; otherwise the protection state is repaired instead.
                if (CurrentProtectionState.IsConsistentWithBlock())
                {
                    CompileUnitCollection compileUnitCollection = null;

                    if (m_CompileUnits != null)
                    {
                        m_CompileUnits.TryGetTarget( out compileUnitCollection );
                    }

                    if (compileUnitCollection != null)
                    {
                        foreach (ICompileUnit cu in compileUnitCollection)
                        {
                            (cu as CompileUnit.CompileUnit).SyncCachedXmlData();
                        }
                    }
                }
                else
                {
                    CurrentProtectionState.MakeConsistentWithBlock( true );
                }
            }
        }

        protected byte[] SetESVersion(OmspBlock omspBlockWrapper)
        {
            // A null wrapper throws ArgumentNullException.
            if (omspBlockWrapper == null)
            {
                throw new ArgumentNullException("omspBlockWrapper", "A valid OMSPBlock needs to be provided by the caller!");
            }

            // The version is filled into a four-byte buffer by OmsPlusBlockUtilities.
            var esVersion = new byte[4];
            // For a card reader slot target, the version is read from a guarded proxy object
            // fetched by id from the client session root, and that object is disposed afterwards;
            // all other targets read from the client session itself.
            if (this.ControllerTarget.IsTypeOf( CardReaderSlotData.FullName ))
            {
                GuardedObject cpuModule = null;
                omspBlockWrapper.OmspFactory.ClientSession.ProxyObjectRoot.GetObjectFromID( 1, ref cpuModule );
                using (cpuModule)
                {
                    OmsPlusBlockUtilities.GetESVersion( cpuModule, ref esVersion);
                }
            }
            else
            {
                OmsPlusBlockUtilities.GetESVersion( omspBlockWrapper.OmspFactory.ClientSession, ref esVersion);
            }

            // The first byte of the buffer is widened to long and stored as an expando attribute;
            // the whole buffer is also returned.
            this.ExpandoInformation.SetAttribute( "ESFunctionalityLevel", (long) esVersion[0] );
            this.ExpandoInformation.SetAttribute( "ESLanguageLevel", (long) esVersion[0] );

            return esVersion;
        }

        protected void SetRetentivityFromGlobalSettings( IGenericAttributeSet expandoAttributes )
        {
            // A null attribute set throws ArgumentNullException.
            if (expandoAttributes == null)
            {
                throw new ArgumentNullException( nameof(expandoAttributes) );
            }

            // Example: a stored setting of 1 maps to "NonRetain", so the localized text for it is
            // written to "Retentivity"; an unknown value writes null.
            string retainSettingString = GetRetentivityString( SettingsService.GetValue<int>( "Simatic/Lang/Frame/NewBlockDefaults/GlobalPLCProgrammingRetainSetting" ) );

            expandoAttributes.SetAttribute( "Retentivity", retainSettingString );
        }

        protected static string GetRetentivityString( int globalRetainSettingValue )
        {
            string retainSettingString;
            // Maps 0, 1 and 2 to "Retain", "NonRetain" and "Default"; any other value returns null
            // without creating a string.
            switch (globalRetainSettingValue)
            {
                case 0:
                    retainSettingString = "Retain";
                    break;
                case 1:
                    retainSettingString = "NonRetain";
                    break;
                case 2:
                    retainSettingString = "Default";
                    break;
                default:
                    return null;
            }
            // The key is resolved to localized text through the properties-names resource type.
            return (new MultiLanguageString( retainSettingString, typeof( _Resource.PropertiesNames ) )).ToString();
        }

        bool EnableProtection( ProtectionMode protectionMode, BlockCryptSession cryptSession, string passwordIdentifier )
        {
            IKeyInfo keyInfo = cryptSession.KeyInfo;
            // The password hash from the key info is stored as Base64 and passed to both the
            // compile units and SetProtection.
            string encodedHash = Convert.ToBase64String( keyInfo.PasswordHash.ToArray() );

            bool lockKhpSensingAttributes = false;

            //Protection of general compile units (child-dependees)
            if (InternalCompileUnits.Protect( cryptSession, ProtectionMode.KnowHowBlockCopyProtection, encodedHash ) == false)
            {
                return false;
            }

            // Only create verification tag for KHP SAES-V3
            if (keyInfo.Version == EncryptionModes.SAESv3)
            {
                byte[] sourceData = Siemens.Automation.ObjectFrame.KnowHowProtection.NativeMethodsHelper.GenerateRandomData( c_VerificationTagSourceLength );

                //Encrypt the protection state
                byte[] verificationTag = cryptSession.EncryptCoreBlob( new CoreBlob( sourceData ) ).ReadToArray();
                SetExpandoBlockAttribute( "VerificationTag", Convert.ToBase64String( verificationTag ) );

            }

            //Store the password identifier
            if (passwordIdentifier != null)
            {
                SetExpandoBlockAttribute( "PasswordId", passwordIdentifier );
            }

            // The key version, plus the salt and IV when they are present and non-empty, are
            // stored so that the block can be decrypted later.
            SetExpandoBlockAttribute( "ProtectionVersionId", (int) keyInfo.Version );

            if (keyInfo.Salt != null && keyInfo.Salt.Length != 0)
            {
                SetExpandoBlockAttribute( "ProtectionSalt", Convert.ToBase64String( keyInfo.Salt ) );
            }

            if (keyInfo.IvValue != null && keyInfo.IvValue.Length != 0)
            {
                SetExpandoBlockAttribute( "ProtectionIV", Convert.ToBase64String( keyInfo.IvValue ) );
            }

            // Enable protection to write protection
            SetProtection( protectionMode, encodedHash );

            // Block will be locked if family protection is KnowHow.
            lockKhpSensingAttributes = (protectionMode == ProtectionMode.KnowHowBlockCopyProtection);

            using (FingerprintInvalidationLockout.CreateCommentFingerprintInvalidationLockout( this.BlockWorkingContext, this.CoreObject, lockKhpSensingAttributes ))
            {
                UpdateAllCoreTextAccessRights();

                // Set the date are no mask were read (disable visibility will auto-set these anyway)
                TriggerTimestamp( TimestampType.TimestampTypeModified );
            }

            return true;
        }

        bool DisableProtection( Siemens.Welrator.PlcLanguages.KnowHowProtection.IBlockCryptSession cryptSession )
        {
            // Decryption of the compile units comes first; a failure leaves every protection
            // attribute in place.
            if (InternalCompileUnits.UnProtect( cryptSession ) == false)
            {
                return false;
            }

            // Removes all five attributes that EnableProtection may have written.
            RemoveExpandoBlockAttribute( "ProtectionVersionId" );
            RemoveExpandoBlockAttribute( "ProtectionSalt" );
            RemoveExpandoBlockAttribute( "ProtectionIV" );
            RemoveExpandoBlockAttribute( "PasswordId" );
            RemoveExpandoBlockAttribute( "VerificationTag" );

            // Protection is cleared and the hash reset, and then the text access rights are
            // recomputed for the unprotected block.
            SetProtection( ProtectionMode.None, null );

            UpdateAllCoreTextAccessRights();

            // Set the date are no mask were read (disable visibility will auto-set these anyway)
            TriggerTimestamp( TimestampType.TimestampTypeModified );

            return true;
        }

        protected override IdentManagerRegisterMode GetIdentManagerRegisterMode()
        {
            // Blocks of an online PLC always register in optimized mode.
            if (PLC.IsOnline)
            {
                return IdentManagerRegisterMode.OptimizedBlocks;
            }

            IGeneralDataBlockSourceData dbInfo = CoreObject.TryGetAttributeSet<IGeneralDataBlockSourceData>();
            if (dbInfo != null)
            {
                // Offline data blocks whose type is one of the listed kinds always register in
                // non-optimized mode.
                switch (dbInfo.Type.ToBlockHandlingDatablockType())
                {
                    case DatablockType.UserDefined: // Global db 
                    case DatablockType.FunctionBlock: // FB
                    case DatablockType.OrganizationBlock: // OB
                    case DatablockType.FunctionCall: // FC
                    case DatablockType.FunctionBlockS71200Blocking:  // SFB S7-1200 and S7-1500?
                    case DatablockType.FunctionCallS71200Blocking:   // SFC? S7-1200 and S7-1500?
                        {
                            return IdentManagerRegisterMode.NonOptimizedBlocks;
                        }
                }
            }

            // All other blocks register in optimized mode only while know-how protection is
            // active.
            if (this.IsKnowHowProtectionActive() == false)
            {
                return IdentManagerRegisterMode.NonOptimizedBlocks;
            }

            return IdentManagerRegisterMode.OptimizedBlocks;
        }

        private void UpgradeUnlockedKhpBlock()
        {
            // The deferred upgrade service is loaded by name each time.
            IDeferredUpgradeService service = DlcLocater.LoadDlc<IDeferredUpgradeService>( "Siemens.Simatic.Lang.Upgrade.DeferredUpgradeService" );

            // Upgrades from the recorded know-how model version to the version of the core
            // object's current type, using the General scenario.
            Version sourceVersion = GetKhpBlockModelVersionToUpgade();
            Version destVersion = this.CoreObject.GetObjectType().Version;

            service.Upgrade( CoreObject, new DeferredUpgradeInfo( DeferredUpgradeScenario.General, sourceVersion, destVersion ) );
        }

        private Version GetKhpBlockModelVersionToUpgade()
        {
            // Blocks for which IsKhpBlockFromSmallerV13SP1 holds are rejected with
            // BlockLogicException.
            if (KhpBlockUtilities.IsKhpBlockFromSmallerV13SP1( this.CoreObject ))
            {
                throw new BlockLogicException( "Unable to upgrade a KHP block created with TIAP version smaller than V13 SP1" );
            }

            // The recorded string is parsed by System.Version, which throws for a malformed value;
            // a missing or non-string attribute throws BlockLogicException.
            if (GetExpandoBlockAttribute( "KHP_BLOCK_MODEL_VERSION" ) is string version)
            {
                return new Version( version );
            }

            throw new BlockLogicException( "Missing expando attribute KHP_BLOCK_MODEL_VERSION" );
        }

        /// <summary>
        /// The supervisor is loaded by name on every access; SetFlushFlag uses it to register the
        /// access object.
        /// </summary>
        private IAccessObjectSupervisor AccessObjectSupervisor => DlcLocater.LoadDlc<IAccessObjectSupervisor>( "Siemens.Simatic.PlcLanguages.BlockLogic.IecplAccessControlProvider" );

        #endregion

        #region RtP - Postponed actions

        /// <summary>
        /// Adds the block actions that are needed when creating a block.
        /// </summary>
        /// <param name="customInitializer">The postponed object creation data.</param>
        protected override void OnCreate( object customInitializer )
        {
            // After base creation, know-how protected and system blocks get constant texts; locked
            // library instances are not included here, unlike in UpdateAllCoreTextAccessRights.
            base.OnCreate( customInitializer );

            if (this.IsKnowHowProtected || this.IsSystem)
            {
                UpdateAllCoreTextAccessRights( isConstant: (true), isInternal: (false) );
            }
        }

        /// <summary>
        /// This initialization leads to a Siemens.Automation.ObjectFrame.ObjectAlreadyExistsException
        /// when the core object is already existing.
        /// Attention: rounding to online timestamp accuracy is objectionable but was adopted
        /// from previous implementations that are host project dependent.
        /// </summary>
        /// <param name="onlineCoreObject">Currently opened online object</param>
        /// <param name="offlineCoreObject">Offline block on which CoreObject's Create() operation was called</param>
        /// <param name="roundToOnlineTimestampAccuracy"></param>
        internal virtual void InitFromOfflineCoreObject( ICoreObject onlineCoreObject, ICoreObject offlineCoreObject, bool roundToOnlineTimestampAccuracy )
        {
            // Both objects must be non-null, and nothing is copied unless this block's core object
            // is the online object.
            if (onlineCoreObject == null)
            {
                throw new ArgumentNullException( nameof(onlineCoreObject) );
            }
            if (offlineCoreObject == null)
            {
                throw new ArgumentNullException( nameof(offlineCoreObject) );
            }

            if (CoreObject != onlineCoreObject)
            {
                return;
            }

            IGeneralBlockSourceData offlineGeneralAttributes = offlineCoreObject.GetAttributeSet<IGeneralBlockSourceData>();
            ITimestampData offlineTimestampData = offlineCoreObject.GetAttributeSet<ITimestampData>();

            // The creation time takes the offline interface-modified time, rounded when requested.
            DateTime modifiedDate = roundToOnlineTimestampAccuracy ?
                RoundTimeStampToMilliseconds( offlineTimestampData.InterfaceModified ) :
                offlineTimestampData.InterfaceModified;
            CoreAttributes.CreationTime = modifiedDate;

            // Protection mode is copied without a password hash.
            SetProtection( offlineCoreObject.GetCoreAttributes().Protection, null );

            // Mind the hard-linked timestamps in the online block view's expando information
            ITimestampData onlineTimestampData = onlineCoreObject.GetAttributeSet<ITimestampData>();
            // Code, general and load-relevant timestamps are copied to the online object with the
            // same optional rounding.
            onlineTimestampData.CodeModified = roundToOnlineTimestampAccuracy ?
                RoundTimeStampToMilliseconds( offlineTimestampData.CodeModified ) :
                offlineTimestampData.CodeModified;
            onlineTimestampData.Modified = roundToOnlineTimestampAccuracy ?
                RoundTimeStampToMilliseconds( offlineTimestampData.Modified ) :
                offlineTimestampData.Modified;
            onlineTimestampData.LoadRelevantModified = roundToOnlineTimestampAccuracy ?
                RoundTimeStampToMilliseconds( offlineTimestampData.LoadRelevantModified ) :
                offlineTimestampData.LoadRelevantModified;

            // The compile time of the loadable binary is copied the same way.
            var offlineLoadableBinary = LoadableBinaryAccess.FromLoadableBinaryObjectParent( offlineCoreObject );
            var onlineLoadableBinary = LoadableBinaryAccess.FromLoadableBinaryObjectParent( onlineCoreObject );
            onlineLoadableBinary.CompileTime = roundToOnlineTimestampAccuracy ?
                RoundTimeStampToMilliseconds( offlineLoadableBinary.CompileTime ) :
                offlineLoadableBinary.CompileTime;

            IGeneralBlockSourceData generalAttributes = onlineCoreObject.GetAttributeSet<IGeneralBlockSourceData>();
            // Numbering, type, target group and language are copied from the offline general
            // attributes.
            generalAttributes.AutoNumber = offlineGeneralAttributes.AutoNumber;
            generalAttributes.Number = offlineGeneralAttributes.Number;
            generalAttributes.BlockType = offlineGeneralAttributes.BlockType;
            generalAttributes.TargetGroup = offlineGeneralAttributes.TargetGroup;
            generalAttributes.BlockLanguage = offlineGeneralAttributes.BlockLanguage;

            VelvoTroHeaderData offlinePlcHeader = offlineCoreObject.GetAttributeSet<VelvoTroHeaderData>();
            VelvoTroHeaderData onlinePlcHeader = onlineCoreObject.GetAttributeSet<VelvoTroHeaderData>();
            // Header author, name, family and version are copied from the offline header.
            onlinePlcHeader.HeaderAuthor = offlinePlcHeader.HeaderAuthor;
            onlinePlcHeader.HeaderName = offlinePlcHeader.HeaderName;
            onlinePlcHeader.HeaderFamily = offlinePlcHeader.HeaderFamily;
            onlinePlcHeader.HeaderVersion = offlinePlcHeader.HeaderVersion;

            generalAttributes.OnlySymbolicAccess = offlineGeneralAttributes.OnlySymbolicAccess;

            ILoadObject loadObj = onlineCoreObject.GetAttributeSet<ILoadObject>();
            // The online object's load type is always set to "S7BLOCK".
            loadObj.LoadType = "S7BLOCK";
        }

        internal DateTime RoundTimeStampToMilliseconds( DateTime dateTime )
        {
            // Truncates below the millisecond and keeps the DateTime kind. Example: 123,456,789
            // ticks minus 6,789 (the remainder modulo 10,000 ticks per millisecond) gives
            // 123,450,000.
            return (new DateTime( (dateTime.Ticks - (dateTime.Ticks % TimeSpan.TicksPerMillisecond)), dateTime.Kind ));
        }

        #endregion

        #region RtP Abstract methods

        public abstract IBrowsableCollection GetRelatedObjects( string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior );

        /// <summary>
        /// High level service provider interface.
        /// </summary>
        /// <param name="serviceType">Type of service object requested.</param>
        /// <returns>An instance of the service if available, null otherwise.</returns>
        protected override object Base_GetService( Type serviceType )
        {
            // IBlock returns this block; the compile-unit notification service goes through
            // GetLanguageService; data bag host and instance services come from the core object.
            if (serviceType == typeof( IBlock ))
            {
                return this;
            }

            if (serviceType == typeof( INotificationServiceCompileUnits ))
            {
                return this.GetLanguageService( serviceType );
            }

            if (serviceType == typeof( ICodeBlockDataBagHost ))
            {
                return this.CoreObject.GetService( serviceType );
            }

            if (serviceType == typeof( IInstanceObject ))
            {
                return (this.CoreObject as object).GetService<IInstanceObject>();
            }

            if (serviceType == typeof( IByCopyInstanceObject ))
            {
                return (this.CoreObject as object).GetService<IByCopyInstanceObject>();
            }

            return base.Base_GetService( serviceType );
        }

        protected override void FireWriteNotification( IAttributeChange attributeChange )
        {
            if (attributeChange == null)
            {
                throw new ArgumentNullException( nameof(attributeChange) );
            }

            // Stays Invalid when an attribute has no timestamp mapping, and is still passed to the
            // overload.
            var timestampType = TimestampType.TimestampTypeInvalid;

            switch (attributeChange.AttributeName)
            {
                case IecplExpandoPrefixed.BlockKnowHowProtection:
                    timestampType = TimestampType.TimestampTypeCodeModified;
                    break;

                case SourceContent.CodeModified:
                    {
                        // check if the compile relevant time is still valid and difference is not from a call patch run
                        bool timeChanged = true;
                        // The expando holds ticks recorded by a call-patch run. Example: a stored
                        // value equal to the current CodeModified ticks means that the change came
                        // from that run, so compile artifacts are not reset; the stored value is
                        // cleared either way.
                        var lastCallRelevant = CoreObject.GetIECPLExpandoData<long>( Constants.CallPatchCompileTimeSafety, 0 );
                        if (lastCallRelevant != 0)
                        {
                            timeChanged = this.TimeStamps.CodeModified.Ticks != lastCallRelevant;
                            CoreObject.SetIECPLExpandoData( Constants.CallPatchCompileTimeSafety, null );
                        }

                        if (timeChanged)
                        {
                            GeneralBlockSourceData.CompileArtifacts = CompileNeededFor.CompiledSourceBase;
                        }

                        // A code change refreshes an already created compiler settings container.
                        if (m_CompilerSettingsContainer != null)
                        {
                            m_CompilerSettingsContainer.RefreshCache();
                        }

                        // Only Std and Source language blocks raise a code-modified timestamp for
                        // this change.
                        if (ProgrammingLanguage.Std == Language ||
                            ProgrammingLanguage.Source == Language)
                        {
                            timestampType = TimestampType.TimestampTypeCodeModified;
                        }

                        break;
                    }

                case CoreAttributeNames.WriteProtection:
                    {
                        // A write-protection change fires an open-mode change; a change of the
                        // write-protection password maps to nothing.
                        CurrentWriteProtectionState.FireOpenModeChange();

                        break;
                    }

                case CoreAttributeNames.WriteProtectionPassword:
                    {
                        break;
                    }
            }

            FireWriteNotification( attributeChange, timestampType );
        }

        protected override void FireUpdateBLNotification( IAttributeChange attributeChange )
        {
            if (attributeChange == null)
            {
                throw new ArgumentNullException( nameof(attributeChange) );
            }

            switch (attributeChange.AttributeName)
            {
                // A protection change first checks the live collection's consistency and then
                // repairs the protection state if it no longer matches the block.
                case CoreAttributeNames.Protection:
                    {
                        // we never want to be in a state of protection and non know-how state
                        if (m_CompileUnits != null)
                        {
                            CompileUnitCollection compileUnitCollection;
                            m_CompileUnits.TryGetTarget( out compileUnitCollection );

                            if (compileUnitCollection != null)
                            {
                                compileUnitCollection.CheckConsistency();
                            }
                        }

                        if (this.CurrentProtectionState.IsConsistentWithBlock() == false)
                        {
                            this.CurrentProtectionState.MakeConsistentWithBlock( true );
                        }

                        break;
                    }

                case SourceContent.CompilerSettings:
                    {
                        // A compiler settings change refreshes an already created container.
                        if (m_CompilerSettingsContainer != null)
                        {
                            m_CompilerSettingsContainer.RefreshCache();
                        }

                        break;
                    }

                case CoreAttributeNames.WriteProtection:
                    {
                        CurrentWriteProtectionState.FireOpenModeChange();

                        break;
                    }
            }

            // Every attribute change fires a property change, and the factory event fires when a
            // block factory exists.
            FirePropertyChangedEvent( attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName );

            if (this.BlockFactory != null)
            {
                this.BlockFactory.InvokeBlockModifiedEvent( this.ControllerTarget, this.CoreObject, this.Blocktype, attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName );
            }
        }

        #endregion

        #region RtP - files - Checks for FC, FB, DB

        /// <summary>
        /// Checks whether the possible changes of feature set or tia port version is considered in auto number attribute.
        /// i.e is use cases,
        /// 1. set high feature set, open block, change overwrite feature set to low
        /// 2. open block in lower tia porotal, modify attribute(like name, comment etc) and save
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="initParams"></param>
        protected static void CheckAutonumberAndNumberForOpennessImport( ICoreObject obj, IInitializeParams initParams )
        {
            // The check runs only when the initializer contains both the number and the
            // auto-number attributes.
            if (initParams?.FlatInitializer?.ContainsKey( s_NumberAttributeName ) == true &&
                 initParams.FlatInitializer.ContainsKey( s_AutoNumberAttributeName ))
            {
                var cont = (obj as object).GetService<IPropertyContainer>();
                IPropertyAdapter autoNumberAdapter = cont[s_AutoNumberAttributeName];
                if (autoNumberAdapter != null)
                {
                    // With auto-numbering switched off, the number must be present, parse as an
                    // int and be at least 0. Example: AutoNumber "False" with Number "-1" throws
                    // the UserException.
                    if (autoNumberAdapter.PropertyValue.ToString().Equals( "false", System.StringComparison.OrdinalIgnoreCase ))
                    {
                        int blockNumber;
                        IPropertyAdapter numberAdapter = cont[s_NumberAttributeName];
                        if (numberAdapter?.PropertyValue is null || !int.TryParse( numberAdapter.PropertyValue.ToString(), out blockNumber ) || blockNumber < 0)
                        {
                            throw new Siemens.Automation.CommonServices.UserException( s_FeedbackOpennessName, "Openness_FeedBack_AutoNumberingDisabledNoBlockNumber" );
                        }
                    }
                }
            }
        }

        #endregion
    }
}
