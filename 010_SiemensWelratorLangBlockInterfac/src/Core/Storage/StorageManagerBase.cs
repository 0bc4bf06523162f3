using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.IdentManagerIntegration;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interfaces;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Modification;
using Siemens.Welrator.Lang.Model.Extern;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
	/// <summary>
	/// Base class for StorageManagers. <br></br>
	/// Tries to contain all methods specific for one StorageManager<br></br>
	/// In contrast the StorageManager also contains methods that must be used for all instances - e.g. methods
	/// </summary>
	internal abstract class StorageManagerBase : IBrowsableExtender, IInterfaceEditorSupport
	{
		private readonly IDeclaration m_Declaration;
		private PlcFamily m_PlcFamily;

		private object m_ViewContext;
		private bool m_ImplicitRegisterPassingCache;

		#region members

		private IIdentManagerExternal m_IdentManager;
		private IIdentManagerCookie m_IdentManagerReference;

		private TypeValidator m_TypeValidator;
		private PLCLibraryTypeResolver m_PLCLibraryTypeResolver;

		private IValuePartManager m_ValuePartManager;
		private CommentPartManager m_CommentPartManager;
		private UDAPartManager m_UDAPartManager;
		private TrackingGuidManager m_TrackingGuidManager;

		private IAlarmSynchronizer m_AlarmSynchronizer;
		private IdentClient m_IdentClient;
		private IExtensionManager m_ExtensionManager;

		private SetPointsManager m_SetPointsManager;
		private MonitoringServer m_MonitoringServer;
		private SnapshotDataProvider m_SnapshotValueProvider;
		private IDataBlockOnline m_OnlineStateProvider;

		private IPropertyContainerExtender m_PropertyContainer;
		private UnifiedBrowsableContainer_ForAListOfMembers m_RootCollection;
		private UnifiedBrowsableRoot m_UnifiedBrowsable;

		private bool? m_IsDbRetainedInsideCompile;

		private bool m_InvalidateCallerMemoryLayoutFingerprint;
		#endregion

		public abstract IXmlPartRoot GetRoot(bool upload = true);

		public abstract ExtensionMemoryManager GetExtensionMemoryManager(bool create = true);

		public abstract IConsistencyInfoInternal GetConsistencyChecker(bool create = true);

		public IDeclaration Declaration
		{
			[DebuggerStepThrough]
			get
			{
				return m_Declaration;
			}
		}

		/// <summary>
		/// Just "Declaration.CoreObject"
		/// </summary>
		public Siemens.Automation.ObjectFrame.ICoreObject Block
		{
			[DebuggerStepThrough]
			get
			{
				return m_Declaration.CoreObject;
			}
		}

		public IXmlPartRoot Root
		{
			[DebuggerStepThrough]
			get
			{
				return GetRoot();
			}
		}

		public IIECPLTimeStamps BlockTimestamps
		{
			get
			{
				return m_Declaration.BlockLogicObject.TimeStamps;
			}
		}

		/// <summary>
		/// Indicates whether a new version of the root part has to be created.
		/// Reset at the start of a transaction and after the timestamps have been applied.
		/// </summary>
		public bool? CreateNewRootVersion { get; protected set; }

		#region WorkingContextExtensionFacade

		protected IWorkingContextExtensionFacade WorkingContextExtensionFacade { get; }

		#endregion

		/// <summary>
		/// Returns the appropriate part object for the root object for most cases.
		/// In case of a instance DB this corresponds to the value part (in contrast to <see cref="Root"/>).
		/// </summary>
		public Siemens.Automation.ObjectFrame.ICoreObject RealRootObject
		{
			get
			{
				if (this.Declaration.IsInstanceDB)
				{
					if (m_ValuePartManager != null)
					{
						return m_ValuePartManager.GetPart(createIfNotExists: false).PartCoreObject;
					}
					return InterfaceModelHelper.GetRootPart(Block);
				}
				else
				{
					return Root?.PartCoreObject;
				}
			}
		}

		public PlcFamily GetPlcFamilyByBlockLanguageLevel()
		{
			// The family is computed once and cached. If neither a known language level nor a
			// classic target context applies, it stays Unknown and is evaluated again on each
			// call.
			if (m_PlcFamily == PlcFamily.Unknown)
			{
				var blockLogicObj = this.Declaration.BlockLogicObject;
				var level = blockLogicObj.GetBlockLanguageLevel();
				switch (level)
				{
					case PlcLanguageLevel.Ieclevel_1:
					case PlcLanguageLevel.Ieclevel_11:
						m_PlcFamily = PlcFamily.Plc1200;
						break;
					case PlcLanguageLevel.Ieclevel_111:
					case PlcLanguageLevel.Ieclevel_1111:
					case PlcLanguageLevel.Ieclevel_11111:
					case PlcLanguageLevel.Ieclevel_111111:
						m_PlcFamily = PlcFamily.Plc1500;
						break;
				}
				if (m_PlcFamily == PlcFamily.Unknown)
				{
					if (blockLogicObj is IBlock block && block.IsClassicTargetContext())
					{
						m_PlcFamily = PlcFamily.Classic;
					}
				}
			}
			return m_PlcFamily;
		}

		/// <remarks>
		/// Not a simple Prop, as the underlying Decl might change over time. (ArgoVersion)
		/// </remarks>
		public TypeValidator TypeValidator
		{
			[DebuggerStepThrough]
			get
			{
				return m_TypeValidator ?? (m_TypeValidator = new TypeValidator(Declaration));
			}
		}

		public IUnitAccessChecker UnitAccessChecker
		{
			get
			{
				return new UnitAccessChecker(Declaration);
			}
		}

		public IValuePartManager ValuePartManager
		{
			get
			{
				// For an instance DB, loading the root is expected to create the manager through
				// InitValuePartManager. If it does not, this returns null.
				if (m_ValuePartManager == null)
				{
					if (this.Declaration.IsInstanceDB)
					{
						GetRoot(upload: true);
					}
					else
					{
						// used by ide-compile for lib-block (the IDB in the server is accessed)
						m_ValuePartManager = new ValuePartManager((StorageManager)this);
					}
				}

				return m_ValuePartManager;
			}
		}

		public INamedValueTypeManager NamedValueTypeManager
		{
			[DebuggerStepThrough]
			get
			{
				return Root.NamedValueTypeManager;
			}
		}

		protected void InitValuePartManager(ValuesExtensionPart valuePart)
		{
			m_ValuePartManager = new ValuePartManager((StorageManager)this, valuePart);
		}

		public CommentPartManager CommentPartManager
		{
			[DebuggerStepThrough]
			get
			{
				return m_CommentPartManager ?? (m_CommentPartManager = new CommentPartManager((StorageManager)this));
			}
		}

		public UDAPartManager UDAPartManager
		{
			[DebuggerStepThrough]
			get
			{
				return m_UDAPartManager ?? (m_UDAPartManager = new UDAPartManager((StorageManager)this));
			}
		}

		public TrackingGuidManager TrackingGuidManager
		{
			get
			{
				if (m_TrackingGuidManager != null)
				{
					return m_TrackingGuidManager;
				}
				// Null is returned when there is no root yet. Nothing is cached then, so a later
				// call can still create the manager.
				var root = Root;
				if (root != null)
				{
					return m_TrackingGuidManager = new TrackingGuidManager(root);
				}
				return null;
			}
			protected set
			{
				m_TrackingGuidManager = value;
			}
		}

		public MonitoringServer MonitoringServer
		{
			[DebuggerStepThrough]
			get
			{
				// The MonitoringServer was invented for the offline scenario and is unable to work in online scenarios
				// because we don't want to use the PLC/Application's address space. Online values must be queried
				// from real application's services.
				return m_MonitoringServer ?? (m_MonitoringServer = new MonitoringServer(this));
			}
		}

		public IAlarmSynchronizer GetAlarmSynchronizer()
		{
			return m_AlarmSynchronizer ??
					(m_AlarmSynchronizer = this.Declaration.Features.SupportsAlarms
						? (IAlarmSynchronizer)new AlarmSynchronizer(this.Declaration)
						: new AlarmSynchronizerNull(this.Declaration));
		}

		[DebuggerStepThrough]
		public PLCLibraryTypeResolver GetLibraryTypeResolver()
		{
			return m_PLCLibraryTypeResolver ?? (m_PLCLibraryTypeResolver = new PLCLibraryTypeResolver(Declaration));
		}

		[DebuggerStepThrough]
		public ISnapshotDataProvider GetSnapshotValueProvider()
		{
			return m_SnapshotValueProvider ?? (m_SnapshotValueProvider = new SnapshotDataProvider(Declaration,
				SignatureFacade.Instance,
				WorkingContextExtensionFacade.GetCommonService<ISplOnlineService>(m_Declaration.WorkingContext)));
		}

		[DebuggerStepThrough]
		public IDataBlockOnline GetDataBlockOnlineProvider()
		{
			if (Declaration.HasLibraryElementEnvironment)
			{
				// Online access is not supported for library elements that are loaded in project-browsing-mode.
				return null;
			}

			return m_OnlineStateProvider ?? (m_OnlineStateProvider = new OnlineStateProvider(this.Declaration));
		}

		[DebuggerStepThrough]
		public SetPointsManager GetSetPoints(bool create = true)
		{
			if (create && m_SetPointsManager == null)
			{
				m_SetPointsManager = new SetPointsManager((StorageManager)this);
			}
			return m_SetPointsManager;
		}

		[DebuggerStepThrough]
		public IExtensionManager GetExtensionManager()
		{
			return m_ExtensionManager ?? (m_ExtensionManager = new ExtensionManager(this.Declaration));
		}

		[DebuggerStepThrough]
		public IdentClient GetIdentClient(bool createInstance = true)
		{
			if (createInstance && m_IdentClient == null)
			{
				m_IdentClient = new IdentClient(Declaration);
			}
			return m_IdentClient;
		}

		[DebuggerStepThrough]
		private IPropertyContainerExtender GetPropertyContainerExtender()
		{
			return m_PropertyContainer ?? (m_PropertyContainer = new MemberStructureData.BlockInterfacePropertyContainerExtender((StorageManager)this));
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public IStructuralConstantManager StructuralConstantManager
		{
			[DebuggerStepThrough]
			get
			{
				return Root.StructuralConstantManager;
			}
		}

		#region SupportCommands

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public object ViewContext
		{
			get
			{
				return m_ViewContext;
			}
			set
			{
				m_ViewContext = value;
				// A null value means the last view has closed. A non-null value refreshes the
				// implicit-register-passing cache.
				if (value == null)
				{
					// When the last view is closed and the workflow would switch to appl-view then there might be still an write action active.
					// The state and the health change events are generated from the write actions. They arrive after the close event of the editor doc
					// and lead to wrong display of the icons.
					GetSetPoints(create: false)?.AbortWriteSetPointsJob();
				}
				else
				{
					SetImplicitRegisterPassingCache();
				}
			}
		}

		public bool ShouldNotifyImplicitRegisterPassing()
		{
			// BlkIfcMenuContext always calls this method. Therefore there is no
			// problem that m_ImplicitRegisterPassingCache is only updated here.
			if (m_ViewContext == null)
			{
				return false;
			}
			// The cache is refreshed on every call. The method returns true only when the
			// attribute changed since the last refresh.
			var oldImplicitRegisterPassingCache = m_ImplicitRegisterPassingCache;
			SetImplicitRegisterPassingCache();
			return !oldImplicitRegisterPassingCache.Equals(m_ImplicitRegisterPassingCache);
		}

		private void SetImplicitRegisterPassingCache()
		{
			m_ImplicitRegisterPassingCache =
				this.Declaration.BlockLogicObject is IBlock block && block.GetBlockAttribute(BlockAttribute.ImplicitRegisterPassing);
		}

		#endregion

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool UnlockReadOnlyState { get; set; }

		public OffsetState OffsetState { get; set; }

		/// <summary>
		/// Used for test purpose to indicate that deletedcounter is already updated.
		/// </summary>
		public bool UpdateDeletedCounter { get; protected set; }

		/// <summary>
		/// Called by test code to indicate that deletedcounter is already updated.
		/// </summary>
		public void SetDeletedCounter()
		{
			UpdateDeletedCounter = true;
		}

		/// <summary>
		/// Collects timestamps to update at end of transaction.
		/// </summary>
		public Timestamps TimestampsToUpdate { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool UseV13OffsetCalculation { get; set; }

		/// <summary>
		/// Indicates that the trackingguid should be updated at the end of transaction.
		/// </summary>
		public bool UpdateTrackingGuid
		{
			get
			{
				return m_Declaration.Has(InterfaceState.UpdateTrackingGuid);
			}
			set
			{
				m_Declaration.Set(InterfaceState.UpdateTrackingGuid, value);
			}
		}

		public bool NotifyUpdateInterface { get; set; }

		/// <summary>
		/// If set, forces the CommentFingerprint computation inside 'InvalidateFingerprints' method.
		/// </summary>
		public bool ComputeFingerprintForBlockComments { get; set; }

		public object BrowsableRoot
		{
			get
			{
				if (m_UnifiedBrowsable == null)
				{
					var structObj = MemberStructureDataFactory.Instance.Wrap(this.Declaration, MsdViewElements.UnifiedView);
					m_UnifiedBrowsable = new UnifiedBrowsableRoot(structObj);
				}
				return m_UnifiedBrowsable;
			}
		}

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="decl"></param>
		protected StorageManagerBase(IDeclaration decl, IWorkingContextExtensionFacade workingContextExtensionFacade)
		{
			m_Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
			WorkingContextExtensionFacade = workingContextExtensionFacade ?? throw new ArgumentNullException(nameof(workingContextExtensionFacade));
		}

		/// <summary>
		/// Helper for searching in properties etc.
		/// </summary>
		/// <param name="serviceType"></param>
		/// <returns></returns>
		public object GetService(Type serviceType)
		{
			// The browsable extender is handed out only for a declaration with a valid
			// environment. Otherwise this falls through and can end in null.
			if (serviceType == typeof(IPropertyContainerExtender))
			{
				return GetPropertyContainerExtender();
			}

			//avoid get Service via IBrowsableExtender if Decl is invalid
			if (serviceType == typeof(IBrowsableExtender) && this.Declaration.HasValidEnvironment)
			{
				return this;
			}
			if (serviceType == typeof(IBrowsableEvents))
			{
				return BrowsableRoot;
			}

			if (serviceType == typeof(IIECPLTimeStamps))
			{
				return BlockTimestamps;
			}

			if (serviceType == typeof(IConsistencyInfo))
			{
				return GetConsistencyChecker(create: true);
			}

			if (serviceType == typeof(IExtensionMemory))
			{
				return GetExtensionMemoryManager(create: true);
			}

			if (serviceType == typeof(ISnapshotDataProvider))
			{
				return GetSnapshotValueProvider();
			}
			if (serviceType == typeof(IActualValuesLoader))
			{
				// A new loader is created on every request. It is not cached like the other
				// services.
				return new ActualValuesLoader(m_Declaration);
			}
			if (serviceType == typeof(IDataBlockOnline))
			{
				return GetDataBlockOnlineProvider();
			}
			if (serviceType == typeof(IMonitorService))
			{
				return MonitoringServer;
			}
			if (serviceType == typeof(ICommandTarget))
			{
				return ViewContext as ICommandTarget;
			}
			if (serviceType == typeof(IIdentClient))
			{
				return GetIdentClient(createInstance: true);
			}
			if (serviceType == typeof(IInterfaceEditorSupport))
			{
				return this;
			}
			return null;
		}

		public void TriggerUpdateInterface()
		{
			// The flag is cleared before the event is raised, so a re-entrant call does not raise
			// it again. The event is only raised while a view is attached.
			if (!NotifyUpdateInterface)
			{
				return;
			}
			NotifyUpdateInterface = false;
			if (ViewContext != null)
			{
				var ea = new ChangedEventArgsEx(this.Declaration, MemberProperty.None, EventCause.InterfaceUpdate);
				this.Declaration.EventBroker.RaiseChangedEvent(ea);
			}
		}

		[SuppressMessage("Performance", "SAPerf04:Avoid unnecessary type member access operations", MessageId = "System.Windows.Forms.MessageBox.Show(System.String,System.String,System.Windows.Forms.MessageBoxButtons,System.Windows.Forms.MessageBoxIcon,System.Reflection.MethodBase,System.String)", Justification = "Just one time at compiletz"), SuppressMessage("Performance", "SAPerf06:Avoid unnecessary method calls", MessageId = "System.Windows.Forms.MessageBox.Show(System.String,System.String,System.Windows.Forms.MessageBoxButtons,System.Windows.Forms.MessageBoxIcon,System.Reflection.MethodBase,System.String)", Justification = "Just one time at compiletz")]
		public bool IsDbRetained()
		{
			var db = this.Declaration.BlockLogicObject as IDataBlock;
			if (db == null)
			{
				return false;
			}
			// Between SetDbRetainedCache(true) and SetDbRetainedCache(false), the value captured
			// at that time is returned even if the attribute has since changed.
			if (m_IsDbRetainedInsideCompile.HasValue)
			{
				return m_IsDbRetainedInsideCompile.Value;
			}
			// An optimized-access block is reported as not retained. Any other DB is reported as
			// retained.
			bool hasNoSpaceForRetainAttr = db.GetBlockAttribute(BlockAttribute.IsOptimizedBlockAccess);
			return !hasNoSpaceForRetainAttr;
		}

		public void SetDbRetainedCache(bool setCache = true)
		{
			var db = this.Declaration.BlockLogicObject as IDataBlock;
			if (db == null)
			{
				return;
			}
			// Passing false clears the cache, and IsDbRetained reads the attribute live again.
			m_IsDbRetainedInsideCompile =
				!setCache ? null : (bool?)!db.GetBlockAttribute(BlockAttribute.IsOptimizedBlockAccess);
		}

		IBrowsableCollection IBrowsableExtender.GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			if (!this.Declaration.IsScopeOffline)
			{
				return null;
			}
			if (!BlockLogicExtension.IsSupported(this.Declaration.BlockLogicObject))
			{
				return null;
			}
			var path = new[] { relationName };
			// A new container is built only when none exists yet or the relation is not a new one
			// for the current container. It is then updated with the filter and sorter on every
			// call.
			if (m_RootCollection == null || !m_RootCollection.IsNewRelation(path))
			{
				var structObj = MemberStructureDataFactory.Instance.Wrap(this.Declaration, MsdViewElements.UnifiedView);
				m_RootCollection = new UnifiedBrowsableContainerForView(structObj);
			}
			m_RootCollection.Update(new[] { relationName }, filter, sorter);
			return m_RootCollection;
		}

		/// <summary>
		/// Cached managers are dropped so they are built again against the current parts. The null
		/// fields are filled lazily by their getters, except the value manager of an instance DB,
		/// which is filled through GetRoot.
		/// </summary>
		protected void ResetPartManagers()
		{
			m_CommentPartManager = null;
			m_UDAPartManager = null;
			m_ValuePartManager = null;
			m_TrackingGuidManager = null;
		}

		#region Timestamps and Fingerprints

		/// <summary>
		/// Updates the timestamps for the block. Note that processes that update the
		/// declaration can also reset the timestamps.
		/// </summary>
		public void UpdateTimeStamps(Timestamps timestampsToUpdate)
		{
			var declaration = Declaration;
			// Only a call made outside bulk collection (nothing pending) checks the library,
			// know-how and compile-context rules. Calls after that merge into the already checked
			// set.
			if (TimestampsToUpdate == Timestamps.Unknown)
			{
				if (timestampsToUpdate == Timestamps.Unknown)
				{
					return;
				}

				// A frozen interface that is not know-how protected takes the library path even
				// when it is not a library block or IDB.
				bool blockStructCanBeModified = declaration.IsFreezedInterface && !declaration.IsKnowHowProtected;
				if (!declaration.IsUnlockReadOnly) // update timestamps from the unlock call.
				{
					if (declaration.IsLibraryBlockOrIDB && !BlockInterfaceContext.IsCreateSysLibActive || blockStructCanBeModified)
					{
						// Outside the frozen case, only DBs may get new timestamps here. Any other
						// library block throws before any state changes.
						if (!(declaration.IsDB || blockStructCanBeModified))
						{
							throw new BlockInterfaceException(declaration + ": Changing the timestamps of non-DB lib-block is not allowed: '" + timestampsToUpdate.ToString());
						}

						// Only BBCompile, BBCode and BBInterface may change on a library IDB. For
						// example, if Offsets is requested together with BBCode, the remainder is
						// Offsets, which is allowed for an instance DB and throws for any other
						// DB.
						var tsLibChange = timestampsToUpdate & ~(Timestamps.BBCompile | Timestamps.BBCode | Timestamps.BBInterface);
						if (declaration.BlockTypeFamily == BlockTypeFamily.InstanceDataBlock)
						{
							tsLibChange &= ~Timestamps.Offsets;
						}
						if (tsLibChange != 0)
						{
							throw new BlockInterfaceException(declaration + ": Invalid timestamp change of the IDB of lib-block: " + tsLibChange.ToString());
						}
					}
				}

				// In the SourceInitValFull context any timestamp change throws unless the
				// declaration is unlocked, even for blocks that passed the library checks above.
				if (GlobalContext.CurrentContext == OperationContext.SourceInitValFull
					&& !declaration.IsUnlockReadOnly)
				{
					throw new BlockInterfaceException(declaration + ": must not change timestamp: " + timestampsToUpdate.ToString());
				}
			}
			// An edit-mask change drops the offsets right away. A compile-plus-offsets change that
			// is not an edit only marks them invalid, and any reset is left for the end of the
			// method.
			if (timestampsToUpdate.HasAny(Timestamps.EditMask))
			{
				ResetOffsets();
				OffsetState = OffsetState.Invalid;
			}
			else if (IsTempSectionStructuralModified(timestampsToUpdate))
			{
				bool resetPath = declaration.HasOffsets;
				OffsetState = OffsetState.Invalid;
			}

			// just forces a new vesion of the parts and the root part (upload)
			if (timestampsToUpdate.HasAny(Timestamps.Offsets))
			{
				CreateNewRootVersion = true;
			}

			// In bulk mode the bits are OR-ed into TimestampsToUpdate and nothing else happens. A
			// later call outside bulk mode merges them back in and applies them in one pass.
			if (declaration.BulkModus)
			{
				// Collect timestamps to update
				TimestampsToUpdate |= timestampsToUpdate;
				return;
			}
			// The pending bits are merged before being cleared. Clearing first would lose every
			// timestamp collected in bulk mode.
			timestampsToUpdate |= TimestampsToUpdate;
			TimestampsToUpdate = Timestamps.Unknown;

			// We want to set the timestamps with BBInterface even if no temp section is used.
			// For block where the temp. section doesn't occur in the marshaled data.
			bool tempSectionStructuralModified = IsTempSectionStructuralModified(timestampsToUpdate);
			// A compile-plus-offsets change resets the offsets only when the declaration asks for
			// it through ResetOffsetsOnStructureChange.
			if (tempSectionStructuralModified && m_Declaration.Has(InterfaceState.ResetOffsetsOnStructureChange))
			{
				ResetOffsets();
			}

			// set the timestamps
			BlockTimestamps.Set(timestampsToUpdate);

			// While a system library is being created, only the block timestamps are set. The
			// offset flags, change state, version data and fingerprints are left as they are.
			if (!BlockInterfaceContext.IsCreateSysLibActive)
			{
				if (timestampsToUpdate.HasAny(Timestamps.BBRev))
				{
					UseV13OffsetCalculation = false;
				}

				if (timestampsToUpdate.HasAny(Timestamps.EditMask) || tempSectionStructuralModified)
				{
					// reset the offsets
					if (!Root.TypeFlags.Has(TypeFlags.IsLibTypeDecl)
						 && BlockTimestamps.OffsetsValid)
					{
						// Check if OffsetsValid has been previously true but now it's false. -- callbacks update the UI.
						BlockTimestamps.OffsetsValid = false;
						declaration.EventBroker.RaiseOffsetsChangedEvent(EventCause.OffsetCalculation);
						tempSectionStructuralModified = false;
					}

					// change the change state to modified if it unchanged
					declaration.BlockLogicObject.CurrentChangeState = ChangeState.Modified;

					// This fires only when the first raise did not, for example when OffsetsValid
					// was already false or the root is a library type declaration.
					if (tempSectionStructuralModified && declaration.HasOffsets)
					{
						declaration.EventBroker.RaiseOffsetsChangedEvent(EventCause.OffsetCalculation);
					}
				}
				if (timestampsToUpdate.HasAny(Timestamps.BBIfc))
				{
					// OMSp type modified affects the type's library state but not the ifc version counter,
					// therefore we have to handle this manually here and push it to the config's root part,
					// so that new versions are committed.
					Root.VersionData.OMSpTypeModified = BlockTimestamps.OMSpTypeModified;
				}
				// Fingerprints are invalidated after the timestamps are set, so the container sees
				// the final state of this change.
				InvalidateFingerprints(timestampsToUpdate);
			}

			// Clearing this after the timestamps are applied lets MaySkipNewRootVersion choose
			// again at the end of the transaction.
			CreateNewRootVersion = null;
		}

		public void ResetOffsets()
		{
			if (Declaration.HasOffsets)
			{
				((Core.Declaration)Declaration).ResetOffsetState();
				this.BlockTimestamps.OffsetsValid = false;
				this.Declaration.EventBroker.RaiseOffsetsChangedEvent(EventCause.OffsetCalculation);
			}
		}

		private static bool IsTempSectionStructuralModified(Timestamps ts)
		{
			// All of BBCompile and BBOffsets must be set (Has), and no edit-mask bit may be set
			// (HasAny).
			return ts.Has(Timestamps.BBCompile | Timestamps.BBOffsets)
				&& !ts.HasAny(Timestamps.EditMask);
		}

		public void TriggerCallerMemoryLayoutFingerprintInvalidation()
		{
			m_InvalidateCallerMemoryLayoutFingerprint = true;
		}

		/// <summary>
		/// When neither a runtime-relevant bit nor the comment flag is set, nothing happens. In
		/// that case the caller-memory-layout request stays pending until a later call that gets
		/// past this check.
		/// </summary>
		private void InvalidateFingerprints(Timestamps timestampsToUpdate)
		{
			bool invalidateRuntimeFingerprints = timestampsToUpdate.HasAny(Timestamps.BBIfc | Timestamps.BBInterface | Timestamps.BBCompile | Timestamps.BBRev);

			if (!invalidateRuntimeFingerprints && !ComputeFingerprintForBlockComments)
			{
				return;
			}

			IFingerprintContainer container = Utilities.GetFingerprintContainer(this.Declaration);
			if (container == null)
			{
				return;
			}

			if (invalidateRuntimeFingerprints)
			{
				container.InvalidateFingerprints(FingerprintLists.AllProgramRuntimeFingerprints);
			}

			// BBIfc alone drops only the runtime fingerprints. The interface fingerprints also
			// need BBInterface, BBCompile or BBRev.
			if (timestampsToUpdate.HasAny(Timestamps.BBInterface | Timestamps.BBCompile | Timestamps.BBRev))
			{
				container.InvalidateFingerprint(FingerprintId.Interface);
				container.InvalidateFingerprint(FingerprintId.UserLibraryInterface);
			}

			if (m_InvalidateCallerMemoryLayoutFingerprint)
			{
				container.InvalidateFingerprint(FingerprintId.CallerMemoryLayout);
				m_InvalidateCallerMemoryLayoutFingerprint = false;
			}

			if (ComputeFingerprintForBlockComments)
			{
				// The flag is cleared before the comment fingerprint is computed, so each comment
				// change causes at most one computation.
				ComputeFingerprintForBlockComments = false;
				container.InvalidateFingerprint(FingerprintId.Comments);
				if (this.Declaration.BlockLogicObject.IsKnowHowProtected && !this.Declaration.IsKnowHowProtected)
				{
					// If the block (IDE) is know-how protected, currently it can never be known-how protected in the AppBrowser
					//  and hence a fingerprint computation at that time is not possible either.
					// Doing it here instead is basically an optimization as this brings us to the state as it is when fingerprints are calculated during App Load or IDE compilation.
					container.ComputeFingerprint(FingerprintId.Comments);
				}
			}
		}
		#endregion

		#region Special
		public void OnCommentChanged()
		{
			// FP-ENO comments aren't serialized on IEC-LLIR.
			// If comments are changed only during IEC-LLIR compile, this representative timestamp isn't needed to be updated.
			if (GlobalContext.CurrentContext == OperationContext.SourceInitValFull)
			{
				return;
			}
			ComputeFingerprintForBlockComments = true;

			// For a classic PLC, a comment change counts as a code change. For other PLCs, it
			// counts as an interface change.
			Timestamps tsComments = this.Declaration.IsClassicPLC ? Timestamps.BBCode : Timestamps.BBInterface;
			UpdateTimeStamps(tsComments);
		}
		#endregion

		#region transaction special

		public void OnStartTransaction()
		{
			CreateNewRootVersion = null;
		}

		/// <summary>
		/// Called only in EndTransaction
		/// </summary>
		public void MaySkipNewRootVersion()
		{
			// If nothing decided during the transaction, no new root version is forced.
			if (!CreateNewRootVersion.HasValue)
			{
				CreateNewRootVersion = false;
			}
		}
		#endregion

		#region SymbolConstants

		public IIdentManagerExternal GetIdentManager()
		{
			return m_IdentManager ?? (m_IdentManager = this.Declaration.BlockLogicObject.IdentManager);
		}

		/// <summary>
		/// Valid with a StorageManager<br></br>
		/// if an ident manager was loaded and an IdentReference exist, this manager will be released
		/// </summary>
		public IIdentManagerWrapper LoadIdents()
		{
			// The cookie is loaded once and reused until ReleaseIdentManagerReference disposes it.
			// Each call returns a new wrapper around the same manager.
			if (m_IdentManagerReference == null)
			{
				var identManager = GetIdentManager();
				m_IdentManagerReference = Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IdentManagerStaticHelper.LoadIdents(identManager);
			}
			return new IdentManagerWrapper((IIdentManagerExternal)m_IdentManagerReference.IdentManager);
		}

		public void ReleaseIdentManagerReference()
		{
			if (m_IdentManagerReference == null)
			{
				return;
			}
			m_IdentManagerReference.Dispose();
			m_IdentManagerReference = null;
		}

		public bool AdaptIdents(System.Collections.Generic.IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo> operandUpdateInfos)
		{
			if (operandUpdateInfos == null)
			{
				throw new ArgumentNullException(nameof(operandUpdateInfos));
			}

			// An empty list returns false without opening a transaction.
			if (operandUpdateInfos.Count == 0)
			{
				return false;
			}

			using (m_Declaration.Transaction())
			using (var identManager = m_Declaration.RegisterIdentManager())
			{
				var changeData = new IdentChangesFromAdapt(operandUpdateInfos, identManager);
				return AdaptIdents(changeData);
			}
		}

		public bool AdaptIdents(IIdentChangesDictionary changeData)
		{
			if (changeData == null)
			{
				throw new ArgumentNullException(nameof(changeData));
			}

			using (BlockInterfaceContext.RequireTransaction())
			using (m_Declaration.Transaction())
			{
				// Values are adapted first, and for an instance DB this is the only step. The
				// result for an instance DB is always false, even when values changed.
				ValuePartManager.GetPart(createIfNotExists: false)?.AdaptIdents(changeData);

				if (this.Declaration.IsInstanceDB)
				{
					// in contrast to former architecture, the actual values of IDBs
					// are not adapted accidentally while working offline anymore.
					return false;
				}

				var wasIdentAdaptedNvt = NamedValueTypeManager.AdaptIdents(changeData);
				var wasIdentAdaptedStc = StructuralConstantManager.AdaptIdents(changeData);
				// Both managers are adapted before the results are combined. A short-circuit ||
				// would skip the structural constants whenever the named value types reported a
				// change.
				return wasIdentAdaptedNvt || wasIdentAdaptedStc;
			}
		}
		#endregion

		#region IInterfaceEditorSupport implementation

		[SuppressMessage("Performance", "SAPerf20:Resource usage should be wrapped in using statements", MessageId = "Siemens.Simatic.PlcLanguages.Utilities.OnDispose.Invoke(System.Action)", Justification = "There one needs to call the WithClientInfo extension.")]
		IDisposable IInterfaceEditorSupport.RegisterEditor(ICommandTarget target)
		{
			// Only the first editor registers. Later callers get a disposable that does nothing,
			// so disposing it does not detach the view of the first editor.
			if (ViewContext != null)
			{
				return Siemens.Welrator.PlcLanguages.Utilities.OnDispose.DoNothing();
			}
			ViewContext = target;

			// Disposing clears the view context, which also aborts any pending set-point write
			// job.
			return Siemens.Welrator.PlcLanguages.Utilities.OnDispose.Invoke(() => ViewContext = null).WithClientInfo(this);
		}

		string IInterfaceEditorSupport.GetNavigationPathFromXRefUId(uint uid, bool queryExternalsManager)
		{
			string path = null;
			if (queryExternalsManager)
			{
				path = ExternalsManagerUtilities.GetPathFromXRefUId(Root.ExternalTypeInstanceManager, uid);
			}

			// Lookups go in order: externals (when asked), then values, then structural constants.
			// The first non-null path wins.
			return path ?? ValuePartManager.GetNavigationPathFromXRefUId(uid) ?? StructuralConstantManager.GetPathFromXRefUId((int)uid);
		}

		#endregion

		#region IAddOnDataManager

		public IEnumerable<IAddOnDataContainer> AddOnDataContainers
		{
			get
			{
				// Instance DBs have no structural constant data container. Only the value,
				// attribute and comment managers are considered for them.
				if (!Declaration.IsInstanceDB)
				{
					var mgr = StructuralConstantManager;
					if (mgr.HasData)
					{
						yield return (IAddOnDataContainer)mgr;
					}
				}

				var valueMgr = ValuePartManager;
				if (valueMgr.HasData)
				{
					yield return (IAddOnDataContainer)valueMgr;
				}

				var udaMgr = UDAPartManager;
				if (udaMgr.HasData)
				{
					yield return udaMgr;
				}

				var commMgr = CommentPartManager;
				if (commMgr.HasData)
				{
					yield return commMgr;
				}
			}
		}

		#endregion
	}
}
