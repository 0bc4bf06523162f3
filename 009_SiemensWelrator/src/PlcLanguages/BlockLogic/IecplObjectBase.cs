using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using DataBlockRootType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.Security.AccessControl;
using Siemens.Automation.UIServices;
using Siemens.Script;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Blocks.DOL.BlockLogic;
using Siemens.Welrator.Lang.Blocks.DOL.IO.BlockData;
using Siemens.Welrator.Lang.Blocks.DOL.IO.BlockData.SourceSegment;
using Siemens.Welrator.Lang.Blocks.DOL.IO.BlockData.TitleSegment;
using Siemens.Welrator.Lang.Blocks.DOL.IO.Extensions;
using Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Blocks.DOL.Support;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Factory.DataWrapper;
using Siemens.Welrator.Lang.CrossReference.Model.ReferenceLinking;
using Siemens.Welrator.Lang.CrossReference.Model.ReferenceLinking.LinkUpdaters;
using Siemens.Welrator.Lang.CrossReference.Model.ReferenceLinking.LinkUpdaters.LinkUpdater;
using Siemens.Welrator.Lang.CrossReference.Model.ReferenceLinking.LinkUpdaters.PostUpdate;
using Siemens.Welrator.Lang.Documents.FileSystemAccess;
using Siemens.Welrator.Lang.Documents.Properties;
using Siemens.Welrator.Lang.FLDiagram.FileData.SourceDescription.Main;
using Siemens.Welrator.Lang.FLDiagram.FileData.SourceDescription.Write;
using Siemens.Welrator.Lang.FLDiagram.FileData.SourceDescriptionBase;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.DOL.Services.CompareService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Load.LifeCycle.SwDescription.SwBlockDifference.BlockDifferences;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Datatypes;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.OnlineInterface;
using Siemens.Welrator.Lang.Openness.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.Controller;
using Siemens.Welrator.Lang.PLInternal.ExpandoAttribute;
using Siemens.Welrator.Lang.PLInternal.Mnemonics;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Project.DOLExternal;
using Siemens.Welrator.Lang.ProjectConversion.Abstraction.Infrastructure;
using Siemens.Welrator.Lang.Project.DOL.Environments;
using Siemens.Welrator.Lang.SfcChart;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.Lang.Symbols.DOLExternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.Symbols;
using Siemens.Welrator.Lang.Symbols.DOLInternal.Symbols.SymbolServices;
using Siemens.Welrator.Lang.Symbols.ExpandoAttribute;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Mc.Model.Datatypes;
using Siemens.Welrator.Mc.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompilation;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOL.OnlineDownload;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.TreeViewObjectHandling;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.IdentManager.DOL.Services.SourceIdentCreation;
using Siemens.Welrator.PlcLanguages.Interfaces;
using Siemens.Welrator.PlcLanguages.Make;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.OnlineAccess.DOL;
using Siemens.Welrator.PlcLanguages.Properties;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.Notifications;
using Siemens.Welrator.PlcLanguages.Ramp;
using Siemens.Welrator.PlcLanguages.RessourceOwner.Notifications;
using Siemens.Welrator.PlcLanguages.Store;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.Xml;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Xml;
using Siemens.Welrator.ProjectConstantsInterface;
using Siemens.Welrator.ProjectConversion.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Brivobex.Model.Simulation.Structures;
using Siemens.Welrator.Brivobex.Model.Structures;
using PlcLibraryInfo = Siemens.Welrator.PlcLanguages.BlockLogic.PlcLibraryInfo;
using ProjectVersion = Siemens.Welrator.PlcLanguages.BlockLogic.ProjectVersion;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.Workflow;



using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;
using System.Xml.Schema;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.Configuration.HardwareIdentification;
using Siemens.Automation.CommonServices.DOLExternal;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using GlobalContext = Siemens.Welrator.PlcLanguages.PLInternal.GlobalContext;
using OperationContext = Siemens.Welrator.PlcLanguages.PLInternal.OperationContext;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Baseclass for customized code defining per block functionality
	/// </summary>
	[DebuggerDisplay("{ToDebugString()}")]
	internal abstract class IecplObjectBase : IExpandoAttributeAccess, IDisposable,
		IInternalDataExchange, IIECPLObjectInternal, IIECPLObject,
		IBusinessLogicObject, ITargetInfoProvider, ILanguageServiceProvider,
		IObjectState, IBuildInfo, ICreateHook, ICoreHook, IFlushHook,
		ICanMoveHook, IWorkingContextProvider
	{
		readonly IWorkingContext m_WorkingContext;

		Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass m_BlockType;

		readonly bool m_IsOnlineObject;

		Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData m_GeneralBlockSourceData;

		OpenModeProviderBase m_OpenModeProvider;

		ITargetInfoContainer m_TargetInfo;

		TimeStamps m_TimeStamps;

		ExpandoAttributeSet m_ExpandoInformation;

		ISplTransactionManager m_SplTransactionManager;

		IEntityDeclarationDataProvider m_DeclarationDataProvider;

		ICoreToDomainObjectSupport m_CoreToDomainObjectSupport;

		static bool s_DisableSupportStateCheck;

		ProhibitedActions? m_ProhibitedActions;

		IMessageCell m_SupportStateReason;

		Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind? m_BlockKind;

		ICoreObject m_CoreObject;

		readonly int m_ServiceCookie;

		/// <summary>
		/// Broker for notifying changes that are relevant for the BlockDeclaration
		/// </summary>
		IBlockDeclarationRelevantIecplObjectChanges m_BlockDeclarationRelevantChangeBroker;

		/// <summary>
		/// Creates a derived decendant of an IECPL Object
		/// </summary>
		/// <param name="coreObject">Core Object</param>
		/// <param name="blockType">Exact block type</param>
		/// <param name="serviceCookie">Service cookie of this instance</param>
		/// <param name="isOnlineObject">whether created as part of online compare</param>
		/// <exception cref="ArgumentNullException"></exception>
		protected IecplObjectBase(ICoreObject coreObject, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, int serviceCookie, bool isOnlineObject = false)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException("coreObject");
			}
			m_CoreObject = coreObject;
			m_WorkingContext = coreObject.GetWorkingContext();
			// Dispose removes this handler. Without that, the context would keep this instance
			// alive.
			m_WorkingContext.WorkingContextClosingEvent += WorkingContextClosing;
			m_ServiceCookie = serviceCookie;
			m_BlockType = blockType;
			m_IsOnlineObject = isOnlineObject;
		}

		void WorkingContextClosing(object sender, EventArgs e)
		{
			Dispose();
		}

		#region dispose support

		/// <summary>
		/// Dispose this instance
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose this instance
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The handler is removed first, so a later context closing does not dispose this
				// instance again. The core object stays set.
				m_WorkingContext.WorkingContextClosingEvent -= WorkingContextClosing;
				m_ExpandoInformation = null;
				// A provider created after this point is not disposed here.
				m_OpenModeProvider?.Dispose();
				m_OpenModeProvider = null;
			}
		}
		#endregion

        /// <summary>
        /// Blocklogic's working context inside which it acts
        /// </summary>
        internal IWorkingContext BlockWorkingContext
        {
            get { return m_WorkingContext; }
        }

        protected DlcLocater DlcLocater
        {
            get { return new DlcLocater(BlockWorkingContext); }
        }

        protected T GetCommonService<T>(IWorkingContext wc) where T : class
        {
            return new DlcLocater(wc).GetCommonService<T>();
        }

		/// <summary>
		/// Core attributes
		/// </summary>
		protected ICoreAttributes CoreAttributes
		{
			get
			{
				return CoreObject.GetCoreAttributes();
			}
		}

		internal IGeneralBlockSourceData GeneralBlockSourceData
		{
			get
			{
				return m_GeneralBlockSourceData ?? (m_GeneralBlockSourceData = CoreObject.GetAttributeSet<IGeneralBlockSourceData>());
			}
		}

		/// <summary>
		/// Creates the provider for the open mode of this instance
		/// </summary>
		protected abstract OpenModeProviderBase CreateOpenModeProvider();

		/// <summary>
		/// Provider to get open mode of iec objects
		/// </summary>
		protected IOpenModeProvider OpenModeProvider
		{
			get
			{
				return m_OpenModeProvider ??
					(m_OpenModeProvider = CreateOpenModeProvider());
			}
		}

		/// <summary>
		/// Feedback context of this instance
		/// </summary>
		public abstract IFeedbackContext FeedbackContext
		{
			get;
			set;
		}

		/// <summary>
		/// The IdentManager used by this instance, being null if no data are available
		/// </summary>
		internal IIdentManager IdentManager
		{
			get
			{
				// The same key is used in DisposeBodyIdentManager and OnCreate.
				return (IIdentManager)this.GetCommonService<IIdentManagerFactory>(BlockWorkingContext)
					.GetBusinessLogicIdentManager(CoreObject, "256E1960-4E24-4683-B45C-42199F207B31");
			}
		}

		/// <summary>
		/// Block interface
		/// </summary>
		/// <exception cref="InvalidOperationException">interface instance is missing</exception>
		public IBLBlockInterfaceInternal BlockInterface
		{
			get
			{
				return BlockUtil.GetBusinessLogicBlockInterfacePlus(CoreObject);
			}
		}

		/// <summary>
		/// The ProgramUnit for class code objects
		/// </summary>
		/// <remarks>Used for newly created objects, not for OpnsObjects</remarks>
		/// <returns>sw unit code element or null if not programUnit is defined</returns>
		public ISwUnitCodeElement UnitCodeElement
		{
			get
			{
				// Classic PLCs never have a program unit.
				if ((CoreObject == null) || PLC.IsClassicPLC)
				{
					return null;
				}
				var swUnitCodeElement = this.GetCommonService<ISplSwUnitServiceFactory>(BlockWorkingContext).GetSplUnitService<ISplSwUnitCodeElement>(CoreObject);
				// Inside a library, an element whose unit is a library shell object is treated as
				// having no unit.
				if (swUnitCodeElement != null && IecplUtilities.IsInsideLibaryEnvironment(CoreObject) && (((IBusinessLogicObject)swUnitCodeElement.Unit).CoreObject.IsLibraryShellObject()))
				{
					return null;
				}
				return swUnitCodeElement;
			}
		}

		/// <summary>
		/// Block factory for this instance
		/// </summary>
		internal BlockFactory BlockFactory
		{
			get
			{
				return this.GetCommonService<IBlockService>(BlockWorkingContext) as BlockFactory;
			}
		}

		protected ISplTransactionManager SplTransactionManager
		{
			get
			{
				if (m_SplTransactionManager == null)
				{
					m_SplTransactionManager = BlockWorkingContext.DlcManager.LoadByDlcId<ISplTransactionManager>(DlcIds.Iecpl.SplTransactionManager);
				}
				return m_SplTransactionManager;
			}
		}

		IEntityDeclarationDataProvider DeclarationDataProvider
		{
			get
			{
				return LazyDlc.Get(ref m_DeclarationDataProvider, BlockWorkingContext.DlcManager, "Siemens.Simatic.Lang.Blocks.DOL.SemanticModel.DataProvider.DeclarationDataProviderForBlocks");
			}
		}

		ICoreToDomainObjectSupport CoreToDomainObjectSupport
		{
			get
			{
				return LazyDlc.Get(ref m_CoreToDomainObjectSupport, BlockWorkingContext.DlcManager, "Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
			}
		}

		/// <summary>
		/// Do NOT use in new code. Used in DL.Base.SetProtectionYES and to fix a problem during download OnlineInterface.IECProvider.DownloadStub().
		/// </summary>
		protected bool IsReadonlyCore
		{
			// The order decides the result. A read-only core or know-how protection always wins,
			// and a transient object is writable before any support check. The final support check
			// is skipped when AllowWriteToObject is active, during know-how protection or working
			// context conversion, during any import, and for enumeration and structure types.
			get
			{
                var coreObject = CoreObject;
                if (coreObject.IsReadOnly)
                {
                    return true;
                }
                if (coreObject.GetCoreAttributes().Protection == ProtectionMode.KnowHowProtected)
                {
                    return true;
                }
                if (coreObject.IsTransient)
                {
                    return false;
                }
                // Do not show library errors, even if they are not root objects
                return (!s_DisableSupportStateCheck &&
                         !(GlobalContext.CurrentContext == OperationContext.KnowHowProtected || GlobalContext.CurrentContext == OperationContext.ConvertingWorkingContext ||
                           GlobalContext.CurrentContext.HasAnyFlag(OperationContext.ImportFromProject) || Siemens.Welrator.Lang.Toolbox.ImportContext.IsAnyImportActive ||
						   Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.EnumerationType || Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.StructureType) &&
                         !((IObjectState)this).IsSupported);
			}
		}

		/// <summary>
		/// This sets a static flag, so it affects every instance in the process. The previous value
		/// is restored on dispose, so nested scopes unwind correctly. Dispose the result exactly
		/// once, and in reverse order of creation.
		/// </summary>
		internal static IDisposable AllowWriteToObject()
		{
			var backup = s_DisableSupportStateCheck;
			s_DisableSupportStateCheck = true;
			return OnDispose.Invoke(() =>
			{
				s_DisableSupportStateCheck = backup;
			});
		}

		/// <summary>
		/// Responsible PLC, or NULL if no responsible PLC exists!!!
		/// </summary>
		public VELVOTROInfo PLC
		{
			get { return GetPLCInfo(); }
		}

		/// <summary>
		/// controller target from PLC, maybe null
		/// </summary>
		public ICoreObject ControllerTarget
		{
			get { return GetPLCInfo().ControllerTarget; }
		}

		/// <summary>
		/// feature set provider from PLC
		/// </summary>
		protected IFeatureSetProvider FeatureSetProvider
		{
			get
			{
				return GetPLCInfo().FeatureSetProvider;
			}
		}

		/// <summary>
		/// Update PLC from store
		/// </summary>
		ITargetInfoContainer GetPLCInfo()
		{
			// The target info is cached for the lifetime of this instance and is never refreshed.
			if (m_TargetInfo != null)
			{
				return m_TargetInfo;
			}

			// A standalone library environment takes its target info cache from its parent working
			// context.
			IWorkingContext actualContext = BlockWorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.StandaloneLibraryEnvironment ? BlockWorkingContext.ParentWorkingContext : BlockWorkingContext;

			ITargetInfoCache cache = this.GetCommonService<ITargetInfoCache>(actualContext);
			m_TargetInfo = cache.GetTargetInfoContainer(CoreObject);
			return m_TargetInfo;
		}

		/// <summary>
		/// ControllerTargetFamily
		/// </summary>
		public string ControllerTargetFamily
		{
			get
			{
				ICoreObject target = ControllerTarget;
				string subtype = target?.GetCoreAttributes().Subtype;
				// Without a controller subtype, card reader scopes and library environments report
				// "Unknown", and all other cases report an empty string.
				if (String.IsNullOrEmpty(subtype))
				{
					return BlockWorkingContext.Scope == "CardReader" || IecplUtilities.IsInsideLibaryEnvironment(CoreObject) ? "Unknown" : String.Empty;
				}

				// The simulation card reader is reported as S71200 whatever the PLC scope is.
				if (PLC.GetCardReaderType() == CardReaderType.SimulationS7_1200)
				{
					return "S71200";
				}

				return PLC.PlcScope.AsString();
			}
		}

		/// <summary>
		/// Is ProgramBlock consistent with Hardware configuration.
		/// </summary>
		public bool IsConsistent
		{
			// Export mode, missing consistency info and a None action all count as consistent.
			get
			{
				// only offline objects have an associated consistency state
				if (BlockWorkingContext.GetEngineeringState().ExportMode)
				{
					return true;
				}

				IMakeConsistencyInfoItem info = DlcLocater.LoadDlc<IMakeConsistencyInfoService>("Siemens.Simatic.PlcLanguages.PLCrossRef.MakeConsistencyInfoService").GetIsConsistent(CoreObject);

				if (info == null)
				{
					return true;
				}

				if (info.Action == MakeAction.None)
				{
					return true;
				}

				ICoreAttributes attributes = CoreAttributes;

				// Otherwise the block is consistent only when it is password know-how protected
				// with an empty password and the action is not Keep.
				return attributes.Protection == ProtectionMode.PasswordKnowHowProtected && String.IsNullOrEmpty(attributes.Password) && info.Action != MakeAction.Keep;
			}
		}

		/// <summary>
		/// Base.eMQ.RefreshLibraryTypeConformance denkt, dass es noch existiert.
		/// </summary>
		public virtual void RefreshLibraryTypeConformance()
		{
		}

		public void HandleRenameLibBlockDuringImport()
		{
			var splTarget = (Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget.ISwTarget)CoreToDomainObjectSupport.TryGetDomainObject(typeof(Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget), ControllerTarget);
			DeclarationDataProvider.ResetCachesForTarget(splTarget);
		}

		#region timestamps

		/// <summary>
		/// Timestamps of the code object
		/// </summary>
		/// <remarks>Used for newly created objects, not for OpnsObjects</remarks>
		public IIECPLTimeStamps TimeStamps
		{
			get
			{
				return m_TimeStamps ?? (m_TimeStamps = new TimeStamps(CoreObject));
			}
		}

		protected ITimestampData TimestampData
		{
			get { return ((TimeStamps)TimeStamps).TimestampData; }
		}

		/// <summary>
		/// Trigger a specific timestamp
		/// </summary>
		protected void TriggerTimestamp(TimestampType timestamp, DateTime utcTime = new DateTime())
		{
			// Online objects never get timestamps.
			if (!IsOnlineObject)
			{
				TimeStamps.Set(timestamp, utcTime);
			}
		}

		#endregion

		/// <summary>
		/// Set protection mode
		/// </summary>
		protected void SetProtection(ProtectionMode mode, string password = null)
		{
			InternalUtilities.SetProtection(CoreObject, mode, password);
		}

		/// <summary>
		/// Get default or enterprise feedback for this block
		/// </summary>
		protected IFeedbackContext GetDefaultFeedbackContext()
		{
			return this.GetCommonService<IFeedbackService>(BlockWorkingContext).DefaultContext;
		}

		/// <summary>
		/// Gets an instance of the content compare manager
		/// </summary>
		protected IIECPLCompareManager IECPLCompareManager
		{
			get { return DlcLocater.LoadDlc<IIECPLCompareManager>("Siemens.Simatic.PlcLanguages.BlockLogic.BlockCompare.IECPLCompareManager"); }
		}

		protected static void DisposeBodyIdentManager(ICoreObject coreObject)
		{
			IdentManagerUtilities.LoadIdentManagerFactory(coreObject).DisposeBusinessLogicIdentManager(coreObject, "256E1960-4E24-4683-B45C-42199F207B31");
		}

		#region expando implementing

		/// <summary>
		/// Get ExpandoAttributeSet instance
		/// </summary>
		internal ExpandoAttributeSet ExpandoInformation
		{
			get { return m_ExpandoInformation ?? (m_ExpandoInformation = InitExpandInformation()); }
		}

		/// <summary>
		/// exended informations (warmstart-flag, interface change,...)
		/// </summary>
		protected abstract ExpandoAttributeSet InitExpandInformation();

		protected bool IsOnlineObject
		{
			get { return m_IsOnlineObject; }
		}

		public bool HasExpandoBlockAttribute(string expandoAttribute)
		{
			return ExpandoInformation.HasAttribute(expandoAttribute);
		}

		public virtual object GetExpandoBlockAttribute(string expandoAttribute)
		{
			return ExpandoInformation.GetAttribute(expandoAttribute);
		}

		public virtual bool SetExpandoBlockAttribute(string expandoAttribute, object newValue)
		{
			// The attribute type is fixed by the first non-null value written. A null for a
			// missing attribute is passed on without adding it.
			if (!ExpandoInformation.HasAttribute(expandoAttribute) && newValue != null)
			{
				ExpandoInformation.AddAttribute(expandoAttribute, newValue.GetType());
			}

			return ExpandoInformation.SetAttribute(expandoAttribute, newValue);
		}

		public void RemoveExpandoBlockAttribute(string expandoAttribute)
		{
			ExpandoInformation.RemoveAttribute(expandoAttribute);
		}

		#endregion

		#region IIECPLObject

		#region storage

		public void SetExpandoDataRaw(string expandoAttribute, object newValue)
		{
			CoreObject.SetIECPLExpandoData(expandoAttribute, newValue);
		}

		public T GetExpandoDataRaw<T>(string expandoAttribute, T defaultValue = default(T))
		{
			return CoreObject.GetIECPLExpandoData<T>(expandoAttribute, defaultValue);
		}
		#endregion

		#region service access

		/// <summary>
		/// Provides the language services if known
		/// </summary>
		/// <param name="serviceType">serviceType</param>
		/// <returns>null or the service instance</returns>
		protected virtual object GetService(Type serviceType)
		{
			if (serviceType == typeof(IIECPLObject))
			{
				return this;
			}
			if (serviceType == typeof(IOfflineOnlineStatus))
			{
				return ((IServiceProvider)CoreObject).GetService<IOfflineOnlineStatus>();
			}
			if (serviceType == typeof(IInstanceCapability))
			{
				return new Siemens.Welrator.Lang.Blocks.DOL.BlockLogic.InstanceCapability(this);
			}
			return null;
		}

		#endregion

		protected void NotifyBlockInterfaceNameRelevantChange()
		{
			// The notification is deferred to the end of the current transaction, so several
			// renames in one transaction each queue a call at the same point.
			SplTransactionManager.NotifyAtEndOfTransaction(
				_ =>
				{
					// A block without an interface is skipped.
					BlockInterface?.NotifyNameChanged(false);
				});
		}

		#endregion

		#region DebuggerDisplay support

		[ExcludeFromCodeCoverage]
		private string ToDebugString()
		{
			var builder = new StringBuilder(Name);
			builder.Append(" [");
			builder.Append(TryGetExceptionSafe<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass>(() =>
			{
				return Blocktype;
			}, "Blocktype?"));
			builder.Append(TryGetExceptionSafe<int>(() =>
			{
				return Number;
			}, "Number?"));
			builder.Append("] ");
			builder.Append(TryGetExceptionSafe<ObjectId?>(() =>
			{
				return CoreObject?.Id;
			}, "CoreObjectId?"));
			return builder.ToString();
		}

		private static string TryGetExceptionSafe<T>(Func<T> func, string defaultString)
		{
			try
			{
				T result = func.Invoke();
				// A null result yields null, which StringBuilder.Append skips, so only exceptions
				// show the placeholder text.
				return result != null ? result.ToString() : null;
			}
			catch (Exception)
			{
				return defaultString;
			}
		}

		#endregion

		#region IInternalDataExchange
		/// <summary>
		/// Import XML file to this block instance
		/// </summary>
		/// <param name="xmlFile">XML file for reading</param>
		/// <exception cref="ArgumentNullException"></exception>
		void IInternalDataExchange.ImportXML(string xmlFile, ImportFlags flags)
		{
			var info = new FileInfo(xmlFile);
			// A missing file is ignored without error.
			if (info.Exists)
			{
				using (var fileStream = info.OpenRead())
				{
					var reader = SecureXmlTextReader.Create(fileStream);
					reader.WhitespaceHandling = WhitespaceHandling.Significant;
					ImportXML(reader, flags);
				}
			}
		}

		/// <summary>
		/// Import XML file to this block instance
		/// </summary>
		/// <param name="reader">XmlReader instance for reading</param>
		/// <exception cref="ArgumentNullException"></exception>
		void IInternalDataExchange.ImportXML(XmlReader reader, ImportFlags flags)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			ImportXML(reader, flags);
		}

		void ImportXML(XmlReader reader, ImportFlags flags)
		{
			using (InProjectContext(flags))
			using (TimeStamps.LockoutChanges())
			{

				// This skips the XML declaration, comments and whitespace, so the derived import
				// starts on the root element.
				while (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
				}

				ImportXML(reader, flags, version: "2.0", schemaInstance: false, log: null);
			}

			// Import can change the safety classification, so a cached FailSafeCode kind is
			// dropped and recomputed on the next read.
			if (m_BlockKind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FailSafeCode)
			{
				m_BlockKind = null;
			}
		}

		void IInternalDataExchange.ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaInstance, VELVOTROLibraryCreationLog log)
		{
			using (InProjectContext(flags))
			using (TimeStamps.LockoutChanges())
			{

				while (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
				}

				ImportXML(reader, flags, version, schemaInstance, log);
			}
		}

		protected virtual void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaInstance, VELVOTROLibraryCreationLog log)
		{
		}

		static IDisposable InProjectContext(ImportFlags flags)
		{
			bool isLibrary = flags.HasAnyFlag(ImportFlags.LibraryCreation);
			// Library creation does not switch the operation context. Every other import runs as
			// ImportFromProject.
			return isLibrary ? OnDispose.DoNothing() : GlobalContext.SwitchContext(OperationContext.ImportFromProject);
		}

		/// <summary>
		/// Export this block instance to a XML file
		/// </summary>
		/// <param name="xmlFile">XML file for writing</param>
		/// <exception cref="ArgumentNullException"></exception>
		void IInternalDataExchange.ExportXML(string xmlFile)
		{
			using (var xw = new XmlTextWriter(xmlFile, Encoding.UTF8))
			{
				xw.Formatting = Formatting.Indented;
				xw.Indentation = 4;
				// This writes a standalone declaration. Disposing the writer closes the file.
				xw.WriteStartDocument(true);
				ExportXmlPerFile(xw);
			}
		}

		/// <summary>
		/// Real export can be overwritten by customer, but for internal tests we call always the derived methode for writing an XML file
		/// </summary>
		/// <param name="writer">XMLWriter</param>
		protected virtual void ExportXmlPerFile(XmlWriter writer)
		{
			ExportXML(writer, ExportFlags.MultiFile);
		}

		/// <summary>
		/// Exports an opened XmlWriter to well formed XML.
		/// Do not start any document in this method because in a project bigger than one block the
		/// writer is not positioned at location 0.
		/// </summary>
		/// <param name="xw">output writer</param>
		void IInternalDataExchange.ExportXML(XmlWriter xw, ExportFlags flags)
		{
			ExportXML(xw, flags);
		}

		protected virtual void ExportXML(XmlWriter xw, ExportFlags flags)
		{

		}

		protected void XmlImportBlockInterface(XmlReader reader, ImportFlags flags, string schemaVersion, bool schemaValid, VELVOTROLibraryCreationLog log)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			XmlImportInfo importInfo;
			// When the memory layout is updated, the interface is rebuilt from the frozen
			// interface XML kept in the expando attribute, not from the incoming stream. That
			// attribute must hold a string, because a null makes StringReader throw.
			if ((flags & ImportFlags.UpdateMemoryLayout) != 0)
			{
				var freezeReader = XmlReader.Create(new StringReader((string)((IExpandoAttributeAccess)this).GetExpandoBlockAttribute("FreezedInterfaceXml")));
				freezeReader.Read();
				importInfo = new XmlImportInfo(freezeReader, XmlExportImportMode.LibraryCreation, schemaVersion, schemaValid, log, BlockInterfaceImportOptions.None);

				// move original reader offset over interface
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement &&
						reader.Name == "Interface")
					{
						break;
					}
				}
			}
			else
			{
				// Flag priority: LibraryCreation, then FromMlfb, then FromTLib. Only the first
				// matching flag chooses the mode.
				XmlExportImportMode mode = XmlExportImportMode.None;
				if ((flags & ImportFlags.LibraryCreation) != 0)
				{
					mode = XmlExportImportMode.LibraryCreation;
				}
				else if ((flags & ImportFlags.FromMlfb) != 0)
				{
					mode = XmlExportImportMode.Template;
				}
				else if ((flags & ImportFlags.FromTLib) != 0)
				{
					mode = XmlExportImportMode.KeepTypes;
				}
				importInfo = new XmlImportInfo(reader, mode, schemaVersion, schemaValid, log, BlockInterfaceImportOptions.None);
			}

			if (!BlockInterface.InitializeFromImport(importInfo))
			{
				throw new InvalidOperationException("failed to initialize BlockInterface instance");
			}
		}

		/// <summary>
		/// Exports the BlockInterface export version 2.0 into the writer that provides OmSPutExportXXX().
		/// Does not use a certain XMLWriter.
		/// </summary>
		/// <param name="writer">Writer supporting OmSPutExportXXX()</param>
		/// <param name="flags">flags</param>
		protected void XmlExportBlockInterface(XmlWriter writer, ExportFlags flags)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			XmlExportImportMode mode = XmlExportImportMode.None;
			if (flags == ExportFlags.MoveToTypedLibrary)
			{
				mode = XmlExportImportMode.LibraryCreation;
			}
			// Only a move to a typed library exports in library creation mode.
			var info = new XmlExportInfo(writer, mode, exportTypeFingerprintVersion20: true);
			BlockInterface.Export(info);
		}

		protected void ExportLibrarySpecificXml(XmlWriter xw)
		{
			string systemFolder = (string)GetExpandoBlockAttribute("LibrarySystemBlockFolder");
			if (!String.IsNullOrEmpty(systemFolder))
			{
				xw.WriteAttributeString("SystemBlockFolderName", systemFolder);
			}

			ExportInstanceDB(xw,
				GetExpandoBlockAttribute("LibraryDBSubtype"),
				GetExpandoBlockAttribute("LibraryDBCreationLanguage"),
				GetExpandoBlockAttribute("LibraryDBSystemBlockFolder"));
		}

		private static void ExportInstanceDB(XmlWriter xw, object libraryDBSubtype, object libraryDBCreationLanguage, object libraryDBSystemBlockFolder)
		{
			// The InstanceDB element is written only when at least one of the three values is set.
			// Each empty value is omitted.
			if (!String.IsNullOrEmpty((string)libraryDBSubtype) ||
				!String.IsNullOrEmpty((string)libraryDBCreationLanguage) ||
				!String.IsNullOrEmpty((string)libraryDBSystemBlockFolder))
			{
				if (xw == null)
				{
					throw new ArgumentNullException("xw");
				}

				xw.WriteStartElement("InstanceDB");
				if (!String.IsNullOrEmpty((string)libraryDBSubtype))
				{
					xw.WriteAttributeString("Subtype", (string)libraryDBSubtype);
				}

				if (!String.IsNullOrEmpty((string)libraryDBCreationLanguage))
				{
					xw.WriteAttributeString("CreationLanguage", (string)libraryDBCreationLanguage);
				}

				if (!String.IsNullOrEmpty((string)libraryDBSystemBlockFolder))
				{
					xw.WriteAttributeString("SystemBlockFolderName", (string)libraryDBSystemBlockFolder);
				}

				xw.WriteEndElement();
			}
		}

		/// <summary>
		/// Export version of the block.
		/// </summary>
		/// <exception cref="BlockLogicException"></exception>
		/// <exception cref="ArgumentNullException">Thrown if argument xw  is null, I mean, REALLY NULL.</exception>
		protected void ExportCurrentProjectVersion(XmlWriter xw)
		{
			if (xw == null)
			{
				throw new ArgumentNullException("xw", "The XML-Writer must not be null!");
			}

			Version compatibilityVersion = InternalUtilities.GetCompatibilityVersion(CoreObject);
			Version projectVersionNumber = TransformToMajorMinor(compatibilityVersion);
			Version assemblyVersionNumber = BlockLogicResource.Assembly.GetName().Version;
			// Major must match exactly, and the packed minor only to the hundred. So project
			// 1501.203 and assembly 1501.250 pass (203/100 == 250/100 == 2), while 1501.303 fails.
			if (projectVersionNumber.Major != assemblyVersionNumber.Major ||
#pragma warning disable Simatic0069 // Integer division
				projectVersionNumber.Minor / 100 != assemblyVersionNumber.Minor / 100)
#pragma warning restore Simatic0069
			{
				throw new BlockLogicException("Iecpl-Export: Didn't expect different project/assembly version: " +
					"project=" + String.Format("{0}.{1} vs. ", projectVersionNumber.Major, projectVersionNumber.Minor) +
					"assembly=" + string.Format("{0}.{1}", assemblyVersionNumber.Major, assemblyVersionNumber.Minor));
			}
			xw.WriteElementString("ExportVersion", assemblyVersionNumber.ToString());
		}

		/// <summary>
		/// Transforms current project compatibility version to a minor/major release version.
		/// </summary>
		/// <param name="version">Current project version.</param>
		/// <returns></returns>
		static Version TransformToMajorMinor(Version version)
		{
			return new Version(version.Major * 100 + version.Minor, version.Build * 100 + version.Revision, 0, 0);
		}

		/// <summary>
		/// returns false if header relevant user defined attributes should be not imported/upgraded
		/// </summary>
		public static bool ValidateAssemblyVersion(string exportVersionString, out string assemblyVersionString)
		{
			// The out value is set before any check, so callers get it even when the result is
			// false.
			assemblyVersionString = BlockLogicResource.Assembly.GetName().Version.ToString();

			if (String.IsNullOrEmpty(exportVersionString))
			{
				return false;
			}

			Version exportVersionObject = new Version(exportVersionString);
			// This compares against the packed major from TransformToMajorMinor. For example,
			// "1501.0.0.0" passes and "1100.5.0.0" returns false. A malformed non-empty string
			// makes the Version constructor throw rather than return false.
			return exportVersionObject.Major >= 1200; // V12
		}

		/// <summary>
		/// Raises the upgrade job for blocks imported from versions below the project compatibility version in library generation or project generation if successfully imported.
		/// </summary>
		/// <exception cref="NotSupportedException">Thrown if the DlcLocater service can't load the UG serviceThe.</exception>
		/// <exception cref="NotSupportedException">Thrown if the UG service isn't available and the operation isn't triggered by a unittest.</exception>
		/// <exception cref="NotSupportedException">Thrown if the UG service can't upgrade the current running project version to the PLC compatibility version.</exception>
		protected void DoDelayedUpgradeIfNecessary(ImportFlags flags, Version exportVersion)
		{
			// The upgrade runs only for exactly None or FromYAMLFile flags, or when FromMlfb is
			// set. Any other flag combination skips it.
			if (flags == ImportFlags.None || flags == ImportFlags.FromYAMLFile || flags.HasFlag(ImportFlags.FromMlfb))
			{
				exportVersion = SetTheIncrementVersionToZero(exportVersion);
				Version projectVersion = SetTheIncrementVersionToZero(PLC.CompatibilityVersion.ToVersion());
				UpgradeImportedObject(exportVersion, projectVersion);
			}
		}

		static Version SetTheIncrementVersionToZero(Version exportVersion)
		{
			return new Version(exportVersion.Major, exportVersion.Minor, exportVersion.Build, 0);
		}

		void UpgradeImportedObject(Version fromVersion, Version toVersion)
		{
			Siemens.Welrator.PlcLanguages.Upgrade.IDeferredUpgradeService deferredUpgradeService = DlcLocater.TryLoadDlc<Siemens.Welrator.PlcLanguages.Upgrade.IDeferredUpgradeService>("Siemens.Simatic.Lang.Upgrade.DeferredUpgradeService");
			// A missing upgrade service is tolerated only under test. Otherwise the import fails
			// with NotSupportedException.
			if (deferredUpgradeService == null)
			{
				if (((IWorkingContextDebugFacade)WorkingContextExtensionFacade.Instance).IsUnderTest(BlockWorkingContext))
				{
					return;
				}
				throw new NotSupportedException("IDeferredUpgradeService not available");
			}

			deferredUpgradeService.Upgrade(CoreObject, new Siemens.Welrator.PlcLanguages.Upgrade.DeferredUpgradeInfo(Siemens.Welrator.PlcLanguages.Upgrade.DeferredUpgradeScenario.BlockCompare, fromVersion, toVersion));
		}

		/// <summary>
		/// Export if it has Namespace
		/// </summary>
		/// <param name="xw">xmlWriter</param>
		protected void ExportNamespaceUsageData(XmlWriter xw)
		{
			INamespaceEntity namespaceEntity = this.GetService(typeof(INamespaceEntity)) as INamespaceEntity;
			// This base class returns null for INamespaceEntity, so the attribute is written only
			// when a derived class supplies the service.
			if (namespaceEntity != null)
			{
				if (!string.IsNullOrEmpty(namespaceEntity.Namespace))
				{
					xw.WriteAttributeString("HasNamespace", true.ToString());
				}
			}
		}

		/// <summary>
		/// Set the object's name.
		/// </summary>
		/// <param name="importedName">Name that shall be set.</param>
		/// <param name="flags">ImportFlags</param>
		/// <param name="hasNamespace">hasNamespace</param>
		/// <exception cref="ArgumentNullException">Thrown if argument importedName is null, I mean, REALLY NULL.</exception>
		/// <exception cref="InvalidDataException">if Blockname has more than 125 characters.</exception>
		protected void ImportSetName(string importedName, ImportFlags flags, bool hasNamespace = false)
		{
			if (importedName == null)
			{
				throw new ArgumentNullException("importedName");
			}
			// This rejects names over 125 characters before anything is written.
			if (importedName.Length > 125)
			{
				throw new InvalidDataException(string.Format("Block name has more than {0} characters (", 125) + importedName + ")");
			}

			//Check if object to be imported is a library type
			bool isLibraryObject = UnitCodeElement?.Unit != null && !UnitCodeElement.Unit.IsDefaultUnit;

			// For non-library objects the namespace part is dropped and only the plain entity name
			// is stored. Library objects keep the full name here and split it after it is made
			// unique.
			if (hasNamespace && !isLibraryObject)
			{
				string entityName;
				string entityNamespace;
				NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(importedName, out entityName, out entityNamespace);
				importedName = entityName;
			}

			Name = importedName;
			// Outside the project export environment the name is set as given, without the
			// uniqueness service. The original part name is updated only for the flag bits in the
			// mask.
			if (PLC.Environment != TargetEnvironment.ProjectExport)
			{
				if ((flags & (ImportFlags)0x5) != 0)
				{
					GeneralBlockSourceData.OriginalPartName = importedName;
				}
				return;
			}

			string fullNameString = typeof(ICoreAttributes).FullName + "." + "Name";
			// In the project export environment the name service may alter the stored name to make
			// it unique. The namespace split below therefore reads Name back rather than using
			// importedName.
			this.GetCommonService<INameService>(BlockWorkingContext).SetUniqueValue(CoreObject, fullNameString, importedName);
			// if name has been changed, check it
			if (Name.Length > 125)
			{
				throw new InvalidDataException(string.Format("Block name has more than {0} characters (", 125) + Name + ")");
			}

			//Adding namespace for library types
			if (hasNamespace && isLibraryObject)
			{
				string entityName;
				string entityNamespace;
				NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(Name, out entityName, out entityNamespace);
				string errorDescription;
				// An invalid namespace or entity name aborts the import with the validator's
				// description.
				if (!ValidateNamespaceAttribute(entityName, entityNamespace, out errorDescription))
				{
					throw new InvalidDataException(errorDescription);
				}
				(this.GetService(typeof(INamespaceEntity)) as INamespaceEntity)
					?.SetFullyQualifiedName(entityName, entityNamespace);
			}
		}

		/// <summary>
		/// Eecratch method for Context aware CreateHook
		/// </summary>
		/// <param name="hookingContext">Context</param>
		protected void ExecuteTypeCreateHook(HookingContext hookingContext)
		{
			var compilerDescription = (CompilerDescriptionService)this.GetCommonService<ICompilerDescriptionService>(BlockWorkingContext);
			string typeCreateHookName;
			if (hookingContext == HookingContext.SIMATICLibrary)
			{
				typeCreateHookName = compilerDescription.GetTypeCreateHookInLibrary(this);
			}
			else
			{
				typeCreateHookName = compilerDescription.GetTypeCreateHook(this);
			}
			if (!string.IsNullOrEmpty(typeCreateHookName))
			{
				DlcLocater.LoadDlc<IIECPLCreateHook>(typeCreateHookName).OnCreate(this, hookingContext);
			}
		}

		/// <summary>
		/// Export the Signature mode
		/// </summary>
		/// <param name="xw">xmlwriter</param>
		/// <param name="flags">export flags</param>
		protected void ExportSignatureMode(XmlWriter xw, ExportFlags flags)
		{
			MemoryLayoutSignatureMode sigMode = MemoryLayoutSignatureServiceUtil.Instance.GetSignatureMode(CoreObject);
			// Strict is the default and is not written. ImportSignatureMode leaves the mode
			// unchanged when the attribute is missing.
			if (sigMode != MemoryLayoutSignatureMode.Strict)
			{
				xw.WriteAttributeString("MemorySignatureMode", sigMode.ToString());
			}
		}

		/// <summary>
		/// Import the signature mode
		/// </summary>
		/// <param name="reader">xml reader</param>
		/// <param name="flags">flags</param>
		protected void ImportSignatureMode(XmlReader reader, ImportFlags flags)
		{
			// Library creation always forces Strict and ignores any attribute in the XML.
			if (flags.HasFlag(ImportFlags.LibraryCreation))
			{
				MemoryLayoutSignatureServiceUtil.Instance.SetSignatureMode(CoreObject, MemoryLayoutSignatureMode.Strict);
				return;
			}

			// A missing attribute leaves the current mode unchanged. An unparsable value throws.
			if (reader.MoveToAttribute("MemorySignatureMode"))
			{
				MemoryLayoutSignatureMode sigMode;
				if (!Enum.TryParse<MemoryLayoutSignatureMode>(reader.Value, out sigMode))
				{
					throw new InvalidOperationException();
				}
				MemoryLayoutSignatureServiceUtil.Instance.SetSignatureMode(CoreObject, sigMode);
			}
		}

		/// <summary>
		/// Import subtype or throws, depending on flags
		/// </summary>
		protected void ImportSubtype(XmlReader reader, ImportFlags flags)
		{
			// Both spellings of the attribute are accepted on import.
			if (reader.MoveToAttribute("Subtype") ||
				reader.MoveToAttribute("SubType"))
			{
				CoreAttributes.Subtype = reader.Value;
			}

			VerifySubtype(flags);
		}

		void VerifySubtype(ImportFlags flags)
		{
			// Only library creation checks the subtype.
			if ((flags & ImportFlags.LibraryCreation) == 0)
			{
				return;
			}
			string subtype = Subtype;
			if (string.IsNullOrEmpty(subtype))
			{
				throw new BlockLogicException("Empty string is not a valid subtype for type " + Blocktype.ToString());
			}
			// The subtype must start with the block type's string form, compared ordinally and
			// case-sensitively.
			if (!subtype.StartsWith(Blocktype.AsString(), StringComparison.Ordinal))
			{
				throw new BlockLogicException(subtype + " is not a valid subtype for type " + Blocktype.ToString());
			}
		}

		bool ValidateNamespaceAttribute(string entityName, string namespaceValue, out string errorDescription)
		{
			var nameConstraintFactory = (INameConstraintFactory)m_CoreObject.GetWorkingContext().DlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory");
			var constraintValidator = nameConstraintFactory.CreateValidatorInstance();
			var constraint = constraintValidator.ValidateNamespace(namespaceValue);
            // The entity name is validated only when the namespace itself is valid, so the
            // description always names the first failure.
            if (constraint.Failure == NameConstraintFailure.None)
            {
                constraint = constraintValidator.ValidateEntityNameInNamespace(entityName, namespaceValue, null);
            }
            // The description is built even on success. Callers must look at the return value, not
            // at whether a description exists.
            errorDescription = "'" + entityName + "'- Namespace : " + constraint.ErrorDescription;
            return constraint.Failure == NameConstraintFailure.None;
		}

		/// <summary>
		/// ImportTimestamps
		/// </summary>
		protected void ImportTimestamps(XmlReader reader, ImportFlags flags)
		{
			// InterfaceModified seeds the parameter, structure and offset timestamps. The
			// attributes read afterwards override those seeds, so this block must stay first.
			if (reader.MoveToAttribute("InterfaceModified"))
			{
				// This setter automatically sets StructureModified, ParamterModified and OffsetRelevantModified
				DateTime utcInterfaceModified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
				TimestampData.InterfaceModified = utcInterfaceModified;
				TimestampData.ParameterModified = utcInterfaceModified;
				TimestampData.StructureModified = utcInterfaceModified;
				TimestampData.OffsetRelevantModified = utcInterfaceModified;

				// Only library creation also stores the interface change as a time id.
				if ((flags & ImportFlags.LibraryCreation) == ImportFlags.LibraryCreation)
				{
					GeneralBlockSourceData.InterfaceModifiedId = TimestampConverter.DateTimeToTimeId(utcInterfaceModified);
				}
			}

			if (reader.MoveToAttribute("ParameterModified"))
			{
				TimestampData.ParameterModified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
			}

			if (reader.MoveToAttribute("StructureModified"))
			{
				DateTime value = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
				// A zero StructureModified is ignored, so the value seeded from InterfaceModified
				// is kept.
				if (value.Ticks > 0)
				{
					TimestampData.StructureModified = value;
				}
			}

			if (reader.MoveToAttribute("CodeModified"))
			{
				// The code timestamp also sets the load-relevant timestamp from the same
				// attribute.
				TimestampData.CodeModified =
					XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
				TimestampData.LoadRelevantModified =
					XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
			}

			if (reader.MoveToAttribute("OMSpTypeModified"))
			{
				TimestampData.OMSpTypeModified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
				// A zero OMSpTypeModified falls back to StructureModified. This relies on
				// StructureModified having been imported above.
				if (TimestampData.OMSpTypeModified.Ticks == 0)
				{
					TimestampData.OMSpTypeModified = TimestampData.StructureModified;
				}
			}
		}

		#endregion

		#region IIECPLObject

		#region Properties

		public string Name
		{
			get
			{
				// This placeholder is shown after ResetBusinessLogicObject has cleared the core
				// object.
				return CoreObject != null ? CoreAttributes.Name : string.Format(" <deleted: {0}{1}>", Blocktype, Number);
			}
			protected set
			{
				CoreAttributes.Name = value;
			}
		}
		/// <summary>
		/// Set name of the IIEC Object
		/// </summary>
		/// <remarks>Used for newly created objects, not for OpnsObjects</remarks>
		/// <param name="name">name of Iec object</param>
		public virtual void SetEntityName(string name)
		{
			Name = name;
		}

		protected void SetBlockType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType)
		{
			m_BlockType = blockType;
			GeneralBlockSourceData.BlockType = blockType.ToBlockType();
		}

		/// <summary>
		/// exact block type
		/// </summary>
		public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass Blocktype
		{
			get
			{
				// Unknown or Undefined (a code block's, which may be an OB, FB or FC) means not yet
				// resolved. It is read once from the source data and then kept.
				if (m_BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Unknown || m_BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Undefined)
				{
					m_BlockType = GeneralBlockSourceData.BlockType.ToBlockClass();
				}

				return m_BlockType;
			}
		}

		/// <summary>
		/// Number of the block
		/// </summary>
		public int Number
		{
			get
			{
				return GeneralBlockSourceData.Number;
			}
			protected set
			{
				GeneralBlockSourceData.Number = value;
			}
		}

		/// <summary>
		/// Set the number of this block
		/// </summary>
		/// <param name="number">new block number</param>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		public virtual void SetNumber(int number)
		{
			// Only 0..65535 is accepted.
			if (number < 0 || number > 65535)
			{
				throw new ArgumentOutOfRangeException("number", number, "0..65535");
			}

			Number = number;
		}

		public bool AutoNumber
		{
			get
			{
				return GeneralBlockSourceData.AutoNumber;
			}
			set
			{
				GeneralBlockSourceData.AutoNumber = value;
			}
		}

		/// <summary>
		/// Check whether the block is a system block (is basic program, is system function, library block, etc)
		/// </summary>
		public virtual Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind Kind
		{
			get
			{
				// The kind is cached until Invalidate or ResetBusinessLogicObject clears it.
				// Changes to attributes that Kind depends on need one of those calls.
				if (!m_BlockKind.HasValue)
				{
					// Unknown is returned but not cached, so a later call recomputes once the
					// object is valid again.
					if (BlockWorkingContext == null || CoreObject == null || CoreObject.IsDeleted)
					{
						return Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.Unknown;
					}
					// A non-DB that is derived from another object, or that has a type version id,
					// is classed as a system block before any other rule is checked.
					if (!(this is IDataBlock) &&
						(CoreObject.GetLinkedObject(Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom) != null || CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId != Guid.Empty))
					{
						m_BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.SystemBlock;
					}
					else
					{
						if (this is IDataBlock)
						{
							// An IDB whose source is a GRAPH code block is reported as
							// InstructionList. The early return skips the safety classification.
							IIECPLObject sourceObject = (this as IDataBlock).SourceObject;
							if (sourceObject != null && sourceObject is ICodeBlock && ((ICodeBlock)sourceObject).Language == ProgrammingLanguage.GRAPH)
							{
								m_BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.InstructionList;
								return m_BlockKind.Value;
							}
						}
						IClassifier safetyClassifier = this.GetCommonService<IClassifier>(BlockWorkingContext);
						if (safetyClassifier.IsInDomain(CoreObject) == ClassifierResult.IsInDomain)
						{
							m_BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FailSafeCode;
							IBlock block = this as IBlock;
							if (block != null && (CoreAttributes.Protection == ProtectionMode.WriteProtectedExceptInstancesOfTypes || ((bool)safetyClassifier.GetDomainPropertyValue(block, "CodedFBlock"))))
							{
								m_BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FailSafeBlock;
							}
						}
						else if (GeneralBlockSourceData.BlockLanguage.ToBlockHandlingLanguage() == ProgrammingLanguage.IL)
						{
							m_BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.InstructionList;
						}
						else
						{
							m_BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.NoBook;
						}
					}
				}
				return m_BlockKind.Value;
			}
		}
		IBlockHeader IIECPLObject.Header
		{
			get
			{
				return Header;
			}
		}

		public IBuildInfo BuildInfo
		{
			get { return this; }
		}

		/// <summary>
		/// block header information
		/// </summary>
		public BlockHeader Header
		{
			get
			{
				return new BlockHeader(this);
			}
		}


		Siemens.Welrator.PlcLanguages.Public.BlockInterface.IBLBlockInterface IIECPLObject.BlockInterface
		{
			get
			{
				return BlockInterface;
			}
		}
		/// <summary>
		/// loadable binary interface
		/// </summary>
		public virtual IBaseLoadableBinary LoadableBinary
		{
			get { return null; }
		}

		/// <summary>
		/// If true, a loadable binary is set.
		/// </summary>
		public virtual bool HasLoadableBinary
		{
			get { return LoadableBinary != null && LoadableBinary.IsValid; }
		}

		/// <summary>
		/// Length of memory required by the block on the work memory of a PLC.
		/// </summary>
		long IIECPLObject.GetWorkMemoryLength()
		{
			return GetWorkMemoryLength();
		}

		/// <summary>
		/// Length of memory required by the block on the load memory of a PLC.
		/// </summary>
		long IIECPLObject.GetLoadMemoryLength()
		{
			return GetLoadMemoryLength();
		}

		/// <summary>
		/// Length of memory required by the block on the retentive memory of a PLC.
		/// </summary>
		long IIECPLObject.GetRetentiveMemoryLength()
		{
			return GetRetentiveMemoryLength();
		}

		/// <summary>
		/// Length of memory required by the block on the work memory of a PLC.
		/// </summary>
		/// <remarks>Used for newly created objects, not for OpnsObjects</remarks>
		/// <returns>Memory required on work memory of PLC.</returns>
		public virtual long GetWorkMemoryLength()
		{
			return 0;
		}

		/// <summary>
		/// Length of memory required by the block on the load memory of a PLC.
		/// </summary>
		/// <remarks>Used for newly created objects, not for OpnsObjects</remarks>
		/// <returns>Memory required on load memory of PLC.</returns>
		public virtual long GetLoadMemoryLength()
		{
			return 0;
		}

		/// <summary>
		/// Length of memory required by the block on the retentive memory of a PLC.
		/// </summary>
		/// <remarks>Used for newly created objects, not for OpnsObjects</remarks>
		/// <returns>Memory required on retentive memory of PLC.</returns>
		public virtual long GetRetentiveMemoryLength()
		{
			return 0;
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal IIECPLObject.IdentManager
		{
			get
			{
				return IdentManager;
			}
		}

		public IObjectState ObjectState
		{
			get { return this; }
		}

		/// <summary>
		/// Returns whether the programming language object is user read-only and therefore can not be opened for write.
		/// </summary>
		protected bool IsKnowHowProtected
		{
			get { return InternalUtilities.IsKnowHowProtected(CoreObject); }
		}

		bool IIECPLObject.IsKnowHowProtected
		{
			get { return IsKnowHowProtected; }
		}

		bool IIECPLObject.IsWriteProtected
		{
			get { return InternalUtilities.IsWriteProtected(CoreObject); }
		}

		/// <summary>
		/// Whether the object is write protected (as <see cref="IIECPLObject.IsWriteProtected"/>), for the block's own parts.
		/// </summary>
		internal bool IsWriteProtected => ((IIECPLObject)this).IsWriteProtected;

		/// <summary>
		/// Whether the object is currently not writable (as <see cref="IIECPLObject.IsReadOnly"/>), for the block's own parts.
		/// </summary>
		internal bool IsReadOnly => IsReadonlyCore;

		/// <summary>
		/// Collection of instance DBs where the instance is an instance of this function block.
		/// </summary>
		public IEnumerable<IDataBlock> InstanceDBs
		{
			get
			{
				return CoreObject.EnumerateIDBs();
			}
		}
		/// <summary>
		/// Information about the library where the type is defined.
		/// </summary>
		public ITypeLibraryInfo TypeLibraryInfo
		{
			get { return Siemens.Welrator.PlcLanguages.BlockLogic.TypeLibraryInfo.Create(CoreObject, IsOnlineObject); }
		}

		bool IIECPLObject.IsLockedInstanceOfLibraryUserType
		{
			get { return IsLockedInstanceOfLibraryUserType; }
		}

		string IIECPLObject.LibraryTypeDisplayVersion
		{
			get { return LibraryTypeDisplayVersion; }
		}

		CoreLibObjectState IIECPLObject.LibraryTypeState
		{
			get { return LibraryTypeState; }
		}

		public virtual bool IsLockedInstanceOfLibraryUserType
		{
			get { return false; }
		}

		public virtual string LibraryTypeDisplayVersion
		{
			get
			{
				return LibraryTypeHelper.GetDisplayVersionOfLinkedLibraryType(CoreObject);
			}
		}

		public virtual CoreLibObjectState LibraryTypeState
		{
			get
			{
				return LibraryTypeHelper.GetStateOfLinkedLibraryType(CoreObject);
			}
		}

		/// <summary>
		/// Returns whether the programming language object is currently not writable.
		/// </summary>
		/// <seealso cref="ProtectionMode"/>
		bool IIECPLObject.IsReadOnly
		{
			get
			{
				return IsReadonlyCore;
			}
		}

		public virtual bool OnlySymbolicAccess
		{
			get { return GeneralBlockSourceData.OnlySymbolicAccess; }
		}

		string IIECPLObject.Name
		{
			get { return Name; }
		}

		int IIECPLObject.Number
		{
			get { return Number; }
		}

		/// <summary>
		/// Runtime identifier.
		/// </summary>
		public abstract Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 RId
		{
			get;
		}

		/// <summary>
		/// Runtime identifier.
		/// </summary>
		Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 IIECPLObject.RId
		{
			get { return RId; }
		}

		/// <summary>
		/// SwType, null together with User-facing error for unsupported blocks
		/// </summary>
		public ISplSwType SwType
		{
			get
			{
				// An IDB uses its source block's type when one exists.
				ISplSwType type = (this as IDataBlock)?.SourceObject?.SwType;
				if (type != null)
				{
					return type;
				}

				string name = Name;
				var rid = RIdCreationHelper.CreateRidFromBlock((IIECPLObject)this);
				TypeClass tcBlockType = TypeSystemUtilities.BlockType2OperandType(Blocktype);
				// For a UDT, the extended operand type from the runtime id takes precedence, and
				// the name becomes that type's string form when it differs from Udt.
				if (tcBlockType == TypeClass.Udt)
				{
					tcBlockType = rid.GetExtendedOperandType();
					if (tcBlockType != TypeClass.Udt)
					{
						name = tcBlockType.AsString();
					}
				}
				else if (tcBlockType == TypeClass.Dt)
				{
					// An instance DB is typed by the interface's type runtime id, not by its own.
					if (((IDataBlock)this).DatablockType.Type == DataBlockRootType.Idb)
					{
						rid = new RId2(((IBLBlockInterface)BlockInterface).TypeRId);
					}
				}
				return SplTypes.GetCompatibilityWrapperFactory().CreateType(tcBlockType, (uint)rid, name);
			}
		}

		public string Subtype
		{
			get { return CoreAttributes.Subtype; }
		}

		public ChangeState CurrentChangeState
		{
			get
			{
				return GeneralBlockSourceData.CompileArtifacts.ToChangeState();
			}
			set
			{
				var newValue = (CompileNeededFor)value;
				if (GeneralBlockSourceData.CompileArtifacts == newValue)
				{
					return;
				}

				// This runs only when the state really changes, because equal values returned
				// above. System blocks may only be set to CompileRequired, and only when they are
				// structure or enumeration types. Any other non-up-to-date state throws. The make
				// level is raised before the new state is stored, so a throw leaves the stored
				// state untouched.
				if (value != ChangeState.UpToDate)
				{
					//prevent Invalidate() of SystemLibraryHiddenBlocks/blocks DB71 and DB72.
					if (Kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.SystemBlock && (value != ChangeState.CompileRequired || (Blocktype != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.StructureType && Blocktype != BlockClass.EnumerationType)))
					{
						throw new BlockLogicException("Prohibited to change the compile state of system library element " + Name);
					}
					// Graph-family languages need a block-level make. All other languages only
					// need the body remade.
					if (MakeUtilities.IsGraphLanguageFamily(GeneralBlockSourceData.BlockLanguage.ToBlockHandlingLanguage()))
					{
						SetMakeBlock();
					}
					else
					{
						SetMakeBody();
					}
				}
				GeneralBlockSourceData.CompileArtifacts = newValue;
			}
		}

		bool IIECPLObject.IsSystem
		{
			get { return IsSystem; }
		}

		protected bool IsSystem
		{
			get
			{
				return ExpandoInformation.GetAttribute<bool>(BlockAttribute.IsSystem.AsString());
			}
		}
		/// <summary>
		/// Information about the library where the block comes from.
		/// </summary>
		public VelvoTroLibraryInfo PlcLibraryInfo
		{
			get { return Siemens.Welrator.PlcLanguages.BlockLogic.PlcLibraryInfo.Create(CoreObject); }
		}

		public CompileNeededFor CompileState
		{
			get { return GeneralBlockSourceData.CompileArtifacts; }
			set { CurrentChangeState = value.ToChangeState(); }
		}

		CompileArtefacts IBuildInfo.CompileState
		{
			get
			{
				return CurrentChangeState.ToCompileNeededFor().AsCompileArtefacts();
			}
			set
			{
				CurrentChangeState = value.AsCompileNeededFor().ToChangeState();
			}
		}

		bool IBuildInfo.IsUpToDate
		{
			get
			{
				return CurrentChangeState == ChangeState.UpToDate;
			}
			set
			{
				CurrentChangeState = value ? ChangeState.UpToDate : ChangeState.CompileRequired;
			}
		}

		public void SetMakeBlock(bool deepCheck = false, bool make = true)
		{
			CoreObject.SetMakeLevel(deepCheck ? (MakeLevel)0x10C : MakeLevel.MakeBlock, make);
		}

		public void SetMakeBody(bool deepCheck = false)
		{
			CoreObject.SetMakeLevel(deepCheck ? (MakeLevel)0x104 : MakeLevel.MakeBody, true);
		}

		public void SetMakeInterface(bool includeIdentCheck = false)
		{
			CoreObject.SetMakeLevel(includeIdentCheck ? MakeLevel.InterfaceWithIdents : MakeLevel.MakeInterface, true);
		}

		bool IBuildInfo.ShouldMakeBody
		{
			get
			{
				return CoreObject.HasMakeLevel(MakeLevel.MakeBody);
			}
		}

		bool IBuildInfo.Compile(IFeedbackContext feedbackContextForCompileErrors, bool updateDependencies)
		{
			// Online blocks cannot be compiled. The derived Compile is reached only for offline
			// objects.
			if (IsOnlineObject)
			{
				throw new NotSupportedException("Compile is not supported for online blocks: " + this);
			}

			return Compile(feedbackContextForCompileErrors, updateDependencies);
		}

		protected virtual bool Compile(IFeedbackContext feedbackContextForCompileErrors, bool updateDependencies)
		{
			return true;
		}

		public string MakeResponsibility
		{
			get
			{
				return CoreObject.GetAttributeSet<IMakeData>().ResponsibleClient;
			}
			set
			{
				IMakeData makeData = CoreObject.GetAttributeSet<IMakeData>();
				// A null value is stored as an empty string.
				makeData.ResponsibleClient = value ?? string.Empty;
				makeData.Level = (value.IsEmpty() || value == "ProDiag") ? MakeLevel.InterfaceWithIdents : unchecked((MakeLevel)(-16384));
			}
		}

		bool IBuildInfo.ValidateOnCompile(IFeedbackContext feedback, bool plusCodeBlockReduced)
		{
			// System blocks always pass compile validation.
			if (Kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.SystemBlock)
			{
				return true;
			}

			return ValidateOnCompile(feedback, plusCodeBlockReduced);
		}

		protected virtual bool ValidateOnCompile(IFeedbackContext feedback, bool plusCodeBlockReduced)
		{
			// The name is validated only when the number is valid or feedback is being collected,
			// so with feedback both errors are reported.
			bool isValid = BlockAttributeValidationSupport.ValidateBlockNumber(this, feedback) == null;
			if (isValid || feedback != null)
			{
				isValid &= BlockAttributeValidationSupport.ValidateBlockName(this, feedback);
			}

			return isValid;
		}

		internal static void UpdateMakeInfoOnCopy(ICoreObject sourceObject, ICoreObject targetObject)
		{
			if (sourceObject == null)
			{
				throw new ArgumentNullException("sourceObject");
			}
			if (targetObject == null)
			{
				throw new ArgumentNullException("targetObject");
			}
			// No full make info computation is done on deletion
			if (targetObject.IsDeleted)
			{
				return;
			}

			//Not applicable for library blocks (For details see _9223_eMQ_TDS_UTR-13 _9243_eMQ_TDS_UTR-26 _9802_IExD_PDF_ECM_ReleaseManagementDesignspec )
			if (IecplUtilities.IsInsideLibaryEnvironment(targetObject))
			{
				return;
			}

			IMakeData makeData = targetObject.GetAttributeSet<IMakeData>();
			MakeLevel level = (MakeLevel)0x9;

			// This starts from a fixed base level and adds to the existing level with |=, so make
			// work already pending on the target is kept.
			if (MakeUtilities.HasAny(makeData.InterfaceState, InterfaceState.RequiresMakeLevelWithIdents))
			{
				level |= MakeLevel.InterfaceWithIdents;
			}
			// A rename on copy requires the symbol and body to be rebuilt.
			if (targetObject.GetName() != sourceObject.GetName())
			{
				level |= MakeLevel.MakeSymbol | MakeLevel.MakeBody;
			}

			var block = IecplUtilities.GetIECPLObject(targetObject);

			IPlusDataBlock plusDataBlock = block as IPlusDataBlock;
			if (plusDataBlock != null)
			{
				if (!plusDataBlock.DBAccessibleFromOPCUA || !plusDataBlock.DBAccessibleFromWebserver)
				{
					level |= MakeLevel.MakeBody;
				}
			}
			else if (block is IPlusCodeBlock)
			{
				level |= MakeLevel.MakeBlockCheck;
			}

			makeData.Level |= level;

			if (!IecplUtilities.IsInsideLibaryEnvironment(sourceObject))
			{
				makeData.SeqNo = 0xFFFF;
			}

			// A copy from another controller target forces a body rebuild. When the source has no
			// target, only the sequence handling below runs, and the target-changed mark is not
			// set.
			var sourceTarget = sourceObject.GetTarget();
			if (sourceTarget != null && sourceTarget != block.PLC.ControllerTarget)
			{
				makeData.Level |= MakeLevel.MakeBody;
			}

			if (sourceTarget != block.PLC.ControllerTarget)
			{
				// The sequence number is forced in these cases. Otherwise an IDB takes its
				// sequence from its source block, unless that source is a transition block. Any
				// other block pushes its own sequence to all of its instance DBs.
				if (makeData.SeqNo != 0 || makeData.InterfaceTypeUnknown ||
					IecplUtilities.IsInsideTypeLibrary(sourceObject) || (makeData.SeqIndex == 0 && sourceObject.GetUserRootPart() != null))
				{
					makeData.SeqNo = 0xFFFF;
				}
				else if (block is IDataBlock && ((IDataBlock)block).IsIDB &&
						 ((IDataBlock)block).SourceObject?.Kind != Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.TransitionBlock)
				{
					//eMQ: We need the correct instance for setting the make information
					((IDataBlock)block).CoreObject.SetSequenceIDForIDB(((IDataBlock)block).SourceObject.CoreObject);
				}
				else
				{
					foreach (var idb in block.InstanceDBs)
					{
						idb.CoreObject.SetSequenceIDForIDB(targetObject);
					}
				}
				if (sourceTarget != null)
				{
					InternalUtilities.SetControllerTargetChanged(block, true);
				}
			}
		}

		#endregion

		long IIECPLObject.CreationID
		{
			get { return GeneralBlockSourceData.CreationId; }
		}
		#endregion

		string IIECPLObject.CodePage
		{
			get { return CoreAttributes.Culture; }
			set { CoreAttributes.Culture = value; }
		}

		public virtual string SyntacticalText
		{
			get { return null; }
		}

		/// <summary>
		/// If a websdav plearver implements a language specific service
		/// for additional access (i.e. TIA reports) the service
		/// can be accessed with this method. Here the element can
		/// implement the IProductSupport Interface.
		/// </summary>
		/// <param name="serviceName">name of the service to be queried</param>
		/// <returns>language implemented service of the document or NULL</returns>
		public virtual object GetLanguageService(string serviceName)
		{
			// Services are matched by full type name. Each compile information request gets a new
			// instance.
			if (serviceName == typeof(Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency.ICompileInformation).FullName ||
				serviceName == typeof(IUpdateCompileInformation).FullName)
			{
				return new CompileInformation(CoreObject);
			}
			if(serviceName == typeof(ICompilerDescriptionService).FullName)
			{
				return this.GetCommonService<ICompilerDescriptionService>(BlockWorkingContext);
			}
			if (serviceName == typeof(IWorkingContext).FullName)
			{
				return BlockWorkingContext;
			}
			if (serviceName == typeof(IOnlineBlockService).FullName)
			{
				// This is null when no online target is found.
				var onlineObject = this.GetCommonService<ISplOnlineService>(BlockWorkingContext).FindOnlineTarget(CoreObject);
				return onlineObject == null ? null : onlineObject.GetCommonService<IOnlineBlockService>();
			}
			if (serviceName == typeof(INotificationServiceIecplObjects).FullName)
			{
				return this.GetCommonService<INotificationServiceIecplObjects>(BlockWorkingContext);
			}
			if (serviceName == typeof(IOpenModeProvider).FullName)
			{
				return OpenModeProvider;
			}
			if (serviceName == typeof(IAccessCheck).FullName)
			{
				return BlockWorkingContext.DlcManager.Load("Siemens.Automation.Security.AccessControl.AccessCheck");
			}

			return null;
		}

		/// <summary>
		/// If a websdav plearver implements a language specific service
		/// for additional access (i.e. TIA reports) the service
		/// can be accessed with this method. Here the element can
		/// implement the ILanguageServiceProviderUntyped Interface.
		/// </summary>
		/// <param name="serviceType">interface type of the requested service</param>
		/// <returns>language implemented service of the document or NULL</returns>
		public object GetLanguageService(Type serviceType)
		{
			if (serviceType == null)
			{
				throw new ArgumentNullException("serviceType");
			}

			return GetLanguageService(serviceType.FullName);
		}

		/// <summary>
		/// If a websdav plearver implements a language specific service
		/// for additional access (i.e. TIA reports) the service
		/// can be accessed with this method. Here the element can
		/// implement the ILanguageServiceProvider Interface.
		/// </summary>
		/// <typeparam name="T">interface type of the requested service</typeparam>
		/// <returns>language implemented service instance of the document or NULL</returns>
		public T GetLanguageService<T>()
		{
			// The result is cast directly. A service of the wrong type throws
			// InvalidCastException.
			return (T)GetLanguageService(typeof(T).FullName);
		}

		#region IObjectState

		bool IObjectState.IsReadOnly
		{
			get { return IsReadonlyCore; }
		}

		bool IObjectState.IsWriteProtected
		{
			get { return ProtectionLevel == Siemens.Welrator.PlcLanguages.BlockLogic.ProtectionLevel.WriteProtection; }
		}

		/// <summary>
		/// Latest PLC Version the block is made for.
		/// </summary>
		public ProjectVersion CompatibilityVersion
		{
			get
			{
				// A compatibility version stored on the block overrides the PLC's version.
				string version = CoreObject.GetIECPLExpandoData<string>("CompatibilityVersion", null);
				if (!String.IsNullOrEmpty(version))
				{
					return ProjectVersionUtil.ToProjectVersion(version);
				}

				return PLC.CompatibilityVersion;
			}
		}

		public bool IsPublished
		{
			get
			{
				if (Kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.SystemBlock)
				{
					return true;
				}
				// System blocks and blocks without a unit code element always count as published.
				var unitCodeElement = UnitCodeElement;
				if (unitCodeElement == null)
				{
					return true;
				}
				return unitCodeElement.AccessQualifier == UnitElementAccess.ReadOnly;
			}
			set
			{
				var unitCodeElement = UnitCodeElement;
				// Without a unit code element, setting this does nothing.
				if (unitCodeElement == null)
				{
					return;
				}
				unitCodeElement.AccessQualifier = value ? UnitElementAccess.ReadOnly : UnitElementAccess.Undefined;
			}
		}

		public bool IsUserReadOnly
		{
			get
			{
				ICoreAttributes coreAttributes = CoreAttributes;

                // The order matters: online, read-only, library and system blocks are read-only
                // before protection or library type state is checked.
                if (IsOnlineObject || coreAttributes.IsReadOnly || IecplUtilities.IsInsideLibaryEnvironment(CoreObject) || Kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.SystemBlock)
				{
					return true;
				}

				//For blocklogic programs ReadOnly depends on Cores attributes and the LibraryType's InWork state.
				//If not ReadOnly we also have to check if known how is unlocked
				var knowHowProtection = GetLanguageService<IIecplObjectProtection>();

				//ReadOnly depends on Cores attributes
				switch (coreAttributes.Protection)
				{
					case ProtectionMode.KnowHowProtected:
						return true;
					// Unless know-how is unlocked, this protection leaves only instance DBs
					// writable.
					case ProtectionMode.WriteProtectedExceptInstancesOfTypes:
						if (knowHowProtection != null && knowHowProtection.IsUnlocked)
						{
							return false;
						}
						var somehowIDB = this as IDataBlock;
						return somehowIDB == null || !somehowIDB.IsIDB;

					case ProtectionMode.PasswordKnowHowProtected:
						return knowHowProtection == null || !knowHowProtection.IsUnlocked;
				}

				//If ReadOnly depends on the LibraryType's InWork state and not on the Cores attributes
				var libraryTypeInfo = TypeLibraryInfo;
				// Blocks linked to a library type are read-only unless that type is in work.
				if (libraryTypeInfo != null && !libraryTypeInfo.InWork)
				{
					return true;
				}

				return false;
			}
		}

		public ProtectionLevel ProtectionLevel
		{
			get
			{
				ICoreAttributes attributes = CoreAttributes;

				switch (attributes.Protection)
				{
					case ProtectionMode.KnowHowProtected:
						return Siemens.Welrator.PlcLanguages.BlockLogic.ProtectionLevel.WriteProtection;

					case ProtectionMode.PasswordKnowHowProtected:
						return Siemens.Welrator.PlcLanguages.BlockLogic.ProtectionLevel.WriteProtectionWithPassword;

					case ProtectionMode.WriteProtectedExceptInstancesOfTypes:
						// With this protection, a set password is reported as a read password.
						return !attributes.Password.IsNullOrEmpty() ? Siemens.Welrator.PlcLanguages.BlockLogic.ProtectionLevel.NoReadPassword : Siemens.Welrator.PlcLanguages.BlockLogic.ProtectionLevel.NoReadWriteProtection;

					default:
						// This case covers every protection mode not handled above.
						if (this is IBlock && InternalUtilities.IsWriteProtected(CoreObject))
						{
							// Do not discriminate read/write protection of regular classic blocks
							return Siemens.Welrator.PlcLanguages.BlockLogic.ProtectionLevel.WriteProtection;
						}

						// consider the types defined in the library as read-only, although they are physically not!
						// We should be careful changing this behavior since it is used in many places, especially in the openness scenarios.
						if (this is SystemDatatype || this is FunctionBlockTemplate)
						{
							return Siemens.Welrator.PlcLanguages.BlockLogic.ProtectionLevel.NoReadWriteProtection;
						}

						return Siemens.Welrator.PlcLanguages.BlockLogic.ProtectionLevel.NoProtection;
				}
			}
		}

		/// <summary>
		/// Whether the block is still supported on the currently selected
		/// PLC target platform. If not supported the reason can be found
		/// in the Massages property inside the selected Messages category.
		/// </summary>
		bool IObjectState.IsSupported
		{
			get
			{
				return !HasAny(ProhibitedActions.All);
			}
		}

		/// <summary>
		/// Whether the block can be downloaded to the PLC
		/// </summary>
		bool IObjectState.CanDownload
		{
			get
			{
				return !HasAny(ProhibitedActions.Download);
			}
		}

		/// <summary>
		/// Whether the block can be uploaded from the PLC
		/// </summary>
		bool IObjectState.CanUpload
		{
			get
			{
				return !HasAny(ProhibitedActions.Upload);
			}
		}

		/// <summary>
		/// Whether the block can be used without restriction in user programs
		/// </summary>
		bool IObjectState.CanUseInProgram
		{
			get
			{
				return !HasAny(ProhibitedActions.UseInUserProgram);
			}
		}

		/// <summary>
		/// Whether the block can be edited in the programming editor
		/// </summary>
		bool IObjectState.CanEdit
		{
			get
			{
				return !HasAny(ProhibitedActions.EditInProgrammingEditor);
			}
		}

		IMessageCell IObjectState.Reason
		{
			get
			{
				UpdateSupportState();
				return m_SupportStateReason;
			}
		}

		bool HasAny(ProhibitedActions action)
		{
			ProhibitedActions actions = UpdateSupportState();
			return (actions & action) != ProhibitedActions.None;
		}

		/// <summary>
		/// The result is cached only from this point on, and the early returns above are recomputed
		/// on every call. Setting the cache to None before the detailed check means a nested
		/// support query made while it runs, for example through IsReadonlyCore, reads None instead
		/// of recursing. If project conversion or a library environment returns next, the cached
		/// value stays None until Invalidate.
		/// </summary>
		ProhibitedActions UpdateSupportState()
		{
			if (m_ProhibitedActions != null)
			{
				return m_ProhibitedActions.Value;
			}
			// If we are part of an action object creation, everything is supported, the real support will be computed after creation
			if (ActionContext<Siemens.Welrator.Lang.Blocks.DAC.CreationOperation>.IsActive)
			{
				return ProhibitedActions.None;
			}
			// Do not verify end state objects
			if (CoreObject.IsDeleted || CoreObject.IsDeleting || CoreObject.IsTRef)
			{
				return ProhibitedActions.All;
			}
			if (IsOnlineObject && String.IsNullOrEmpty(Subtype))
			{
				return ProhibitedActions.None;
			}

			// From here a nested call to UpdateSupportState returns this cached None. It keeps
			// that value if one of the two early returns below is taken.
			m_ProhibitedActions = ProhibitedActions.None;
			if (CoreObject.Persistence.IsProjectConversionActive)
			{
				return ProhibitedActions.None;
			}

			// For library, support is always ok
			if (PLC.Environment == TargetEnvironment.LibraryType ||
				PLC.Environment == TargetEnvironment.LibraryUserType ||
				PLC.Environment == TargetEnvironment.StandaloneLibraryEnvironment)
			{
				return ProhibitedActions.None;
			}

			// Only this path stores a real result and its reason. Invalidate or CheckSupportState
			// clears both.
			m_ProhibitedActions = UpdateSupportState(out m_SupportStateReason);
			return m_ProhibitedActions.Value;
		}

		protected virtual ProhibitedActions UpdateSupportState(out IMessageCell reason)
		{
			ProhibitedActions targetSupportsState = PLC.GetSupportState(out reason);
			if (targetSupportsState != ProhibitedActions.None)
			{
				DetailedSupportInformation = reason?.ToString();
				return targetSupportsState;
			}

			if (IsOnlineObject)
			{
				if (PLC.IsPlusPLC && CoreObject.GetIECPLExpandoData<bool>("InvalidOnlineVersion", false))
				{
					var messageParameters = new MessageCellParameters(null, "'" + Name + "'");
					reason = PLC.Services.Feedback.CreateMessageCell("FeedbackBlocklogic", "BL_INVALID_ONLINE_VERSION", null, messageParameters);
					return ProhibitedActions.All;
				}
			}
			else
			{
				var releaseManagement = (IIecplObjectReleaseState)this.GetCommonService<IBlockService>(BlockWorkingContext);
				if (CoreObject.GetIECPLExpandoData<int>("ReleaseCount", 0) < releaseManagement.GetCurrentReleaseCount() && !CoreObject.IsLibElement())
				{
					var messageParameters = new MessageCellParameters(null, "V" + ProjectVersionUtil.WithoutPreRelease(PLC.CompatibilityVersion).ToVersion());
					reason = PLC.Services.Feedback.CreateMessageCell("FeedbackBlocklogic", "BL_PRERELEASED_BLOCK", null, messageParameters);
					DetailedSupportInformation = "check release management issues - pre-release";
					return ProhibitedActions.All;
				}
			}

			if (PLC.SupportsUnits)
			{
				ISplSwUnitCodeElement objectRM = (ISplSwUnitCodeElement)UnitCodeElement;

				if (objectRM != null)
				{
					if (!objectRM.IsSupported(out string resourceName, out string identifier, out MessageCellParameters messageParameters))
					{
						reason = PLC.Services.Feedback.CreateMessageCell(resourceName, identifier, ReleaseManagementUtils.CreateUnsupportedTitle(), messageParameters);
						return ProhibitedActions.All;
					}
				}
			}

			reason = null;
			return ProhibitedActions.None;
		}

		internal string DetailedSupportInformation
		{
			get;
			set;
		}

		/// <summary>
		/// Invalidate all cached data
		/// </summary>
		public virtual void Invalidate()
		{
			// This clears the cached support state, its reason and the cached kind, so the next
			// query recomputes all three.
			m_ProhibitedActions = null;
			m_SupportStateReason = null;
			m_BlockKind = null;
			(this.GetLanguageService<IPropertyAdapterDictionary>()?.
				TryGetAdapter("ExtraIcon") as PropertyAdapterExtraIcon)?.Refresh();
		}

		public void CheckSupportState(bool insideUndo = false)
		{
			Invalidate();
			// The make level is raised only outside undo, and only when some action is prohibited.
			if (UpdateSupportState() != ProhibitedActions.None && !insideUndo)
			{
				CoreObject.SetMakeLevel(unchecked(MakeLevel.SkipByMake), true);
			}
		}

		#endregion

		/// <summary>
		/// Generic IDB creation
		/// </summary>
		IDataBlock IIECPLObjectInternal.CreateInstanceDataBlock(string name, bool hasNamespace, bool symbolicAccessOnly, int number, ICoreObject creationFolder)
		{
			// Functions and plain data blocks cannot have instance DBs, and creation is allowed
			// only in the project export environment.
			if (Blocktype.IsFunction() || Blocktype == BlockClass.DataBlock)
			{
				throw new NotSupportedException(this + ": cannot create an IDB of " + Blocktype);
			}
			if (PLC.Environment != TargetEnvironment.ProjectExport)
			{
				throw new NotSupportedException(this + ": cannot create an IDB inside environment " + PLC.Environment);
			}
			// An empty name defaults to the block name plus "_DB", so "Motor" becomes "Motor_DB".
			// The factory may then alter it to make it unique among data blocks of the same unit.
			if (name.IsNullOrEmpty())
			{
				name = Name + "_DB";
			}
			name = PLC.Factory.GetUniqueName(name, BlockClass.DataBlock, UnitCodeElement?.Unit);

			var properties = new NameObjectCollection();
			//the SymbolicAccessOnly is initialized with the value of default OnlySymbolicAccess.
			//which is defined from the target's feature set.
			if (!symbolicAccessOnly)
			{
				properties.Add("OnlySymbolicAccess", false);
			}
			properties.Add("HasNamespace", hasNamespace);
			
			// Code blocks place the IDB next to themselves. Other blocks use the program blocks
			// folder.
			if (creationFolder == null)
			{
				creationFolder = this is ICodeBlock ? CoreObject.GetParent() : PLC.ProgramBlocksFolder;
			}
			// This returns null when no BlockFactory is registered.
			return BlockFactory?.CreateDatablock(creationFolder, name, number, CoreObject, ProgrammingLanguage.DB, properties);
		}

		#region IIECPLObject

		IDataBlock IIECPLObject.CreateInstanceDB(string name, bool symbolicAccessOnly, int number, ICoreObject creationFolder)
		{
			// The public entry never requests a namespace.
			return ((IIECPLObjectInternal)this).CreateInstanceDataBlock(name, false, symbolicAccessOnly, number, creationFolder);
		}

		public void Delete()
		{
			CoreObject.Delete();
		}

		#endregion IIECPLObject

		private IBlockDeclarationRelevantIecplObjectChanges BlockDeclarationRelevantChangeBroker{
			get{
				return m_BlockDeclarationRelevantChangeBroker ?? (m_BlockDeclarationRelevantChangeBroker = (IBlockDeclarationRelevantIecplObjectChanges) m_WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.BlockHandling.DOL.SemanticModel.DataProvider.BlockDeclarationRelevantChangeBroker"));}
		}

		/// <summary>
		/// core object of blockplearver
		/// </summary>
		public ICoreObject CoreObject
		{
			[DebuggerStepThrough]
			get
			{
				return m_CoreObject;
			}
			// The core object is fixed at construction and can only be cleared through
			// ResetBusinessLogicObject.
			set
			{
				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// reset business logic object, after reset core object void
		/// </summary>
		protected void ResetBusinessLogicObject()
		{
			// A second call throws. Afterwards Name returns a deleted placeholder and Kind returns
			// Unknown.
			if (m_CoreObject == null)
			{
				throw new InvalidOperationException("Blocks business logic already disposed");
			}
			m_CoreObject.ResetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
			m_CoreObject = null;
			m_BlockKind = null;
		}

		/// <summary>
		/// if this attribute is true, the flush method must be called
		/// </summary>
		public bool FlushFlag
		{
			get
			{
				return ((IBusinessLogicFlush)CoreObject).IsFlushFlagSet(m_ServiceCookie);
			}
			set
			{
				if (value)
				{
					((IBusinessLogicFlush)CoreObject).SetFlushFlag(m_ServiceCookie);
				}
				else
				{
					((IBusinessLogicFlush)CoreObject).ResetFlushFlag(m_ServiceCookie);
				}
			}
		}

		public void Flush()
		{
			((IBusinessLogicFlush)CoreObject).Flush();
		}

		/// <summary>
		/// do this after the object is created and the core of the factory is still the same
		/// </summary>
		/// <param name="createdObject">the object class</param>
		/// <param name="customInitializer">custom data if needed in the descendent code</param>
		void ICreateHook.OnCreate(ICoreObject createdObject, object customInitializer)
		{
			// Blocks created inside a library environment are not reported to the declaration
			// broker.
			if ((createdObject != null) && (!IecplUtilities.IsInsideLibaryEnvironment(createdObject)))
			{
				BlockDeclarationRelevantChangeBroker.OnBlockCreated(this);
			}
			// Avoid support-checks during creation, when there are no valid attributes yet
			m_ProhibitedActions = ProhibitedActions.None;
			if (GlobalContext.CurrentContext != OperationContext.CopyInProject)
			{
				OnCreate(customInitializer);
				// Clearing the cache makes the next query compute the real support state from the
				// now initialised attributes.
				m_ProhibitedActions = null;
			}
		}

		/// <summary>
		/// do this after the object is created (if all members of this class and it's childs are initialized)
		/// </summary>
		/// <param name="customInitializer">custom data if needed in the descendent code</param>
		protected virtual void OnCreate(object customInitializer)
		{
			if (!IsOnlineObject)
			{
				// Online objects skip the make, release and creation id setup. They still get an
				// ident manager.
				OrganisationBlockCreationUtil.SetFeatureAttributes(this);

				// initial values for new IIECPLObject (not loaded from OMS)
				IMakeData makeData = CoreObject.GetAttributeSet<IMakeData>();
				makeData.Level = MakeLevel.MakeBlock;
				makeData.SeqIndex = 2;

				IGenericAttributeSet da = CoreObject.GetIECPLExpandoData();
				// An existing release count, for example one from a copy, is kept. Only a missing
				// one is set to the current count.
				if (da.GetAttribute("ReleaseCount") == null)
				{
					IIecplObjectReleaseState releaseManagement = this.BlockFactory;
					da.SetAttribute("ReleaseCount", releaseManagement.GetCurrentReleaseCount());
				}

				// The creation id is the tick count of the current UTC time.
				GeneralBlockSourceData.CreationId = Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow.Ticks;
			}

			// This key must match the one used by IdentManager and DisposeBodyIdentManager, or the
			// model created here is not the one they find.
			this.GetCommonService<IIdentManagerFactory>(BlockWorkingContext).CreateIdentManagerModelInstance(CoreObject, "256E1960-4E24-4683-B45C-42199F207B31");
		}

		/// <summary>
		/// call this routine before changes are stored to the OMS
		/// </summary>
		/// <param name="target">the target of OMS Core</param>
		/// <param name="flushAll">true to flush the whole objectframe hierarchie</param>
		/// <returns>true if this object changed</returns>
		FlushAction IFlushHook.Flush(ICoreObject target, bool flushAll)
		{
			// Flushes for other targets are ignored. The hook never asks the framework to do
			// anything further.
			if (target != CoreObject)
			{
				return FlushAction.None;
			}
			FireFlushContentEvent();
			BlockConsistencyChecks.CheckOnFlush(this);
			return FlushAction.None;
		}

		protected virtual void FireFlushContentEvent()
		{
		}

		/// <summary>
		/// this method is called from action if a special object can be moved
		/// </summary>
		/// <param name="action">action</param>
		/// <param name="moveObject">object to move</param>
		/// <param name="copyContext">copy context iff available, cannot be null</param>
		/// <returns>true, if yes</returns>
		bool ICanMoveHook.OnCanMove(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject moveObject, ICopyContext copyContext)
		{
			if (copyContext == null)
			{
				throw new ArgumentNullException("copyContext");
			}

			// Old objects cannot be moved
			if (ControllerTarget == null)
			{
				return false;
			}

			// Only use PLC-Target node to check whether COPY or MOVE is allowed
			// Cannot use MOVE only, b/c this will also delete markers from origin target
			// cannot move elements from project into libmlfb
			if (copyContext.TargetParent.GetTarget() == ControllerTarget)
			{
				return true;
			}

			// Otherwise (e.g. copy to library) allow copy and move
			if (CoreObject.Context.EnvironmentType == EnvironmentType.Library)
			{
				return true;
			}

			return false;
		}

		IWorkingContext IWorkingContextProvider.WorkingContext
		{
			get { return m_WorkingContext; }
		}

		protected void SetBlockNumberModified()
		{
			CoreObject.SetMakeLevel(MakeLevel.MakeInterfaceCheck | MakeLevel.MakeInterface | MakeLevel.MakeBody, true);
		}

		protected void SetBlockNameModified()
		{
			if (Kind != Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.SystemBlock)
			{
				CoreObject.SetMakeLevel(MakeLevel.MakeSymbol | MakeLevel.MakeInterface | MakeLevel.MakeBody, true);
			}
		}

		/// <summary>
		/// inits the Download History attribute if the block type supports it
		/// </summary>
		/// <param name="blockType">block type</param>
		/// <param name="expandoInformation">the expando infos to check</param>
		protected static void InitDownloadHistoryAttribute(BlockClass blockType, ExpandoAttributeSet expandoInformation)
		{
			if (expandoInformation == null)
			{
				throw new ArgumentNullException("expandoInformation");
			}
			// Types without download history support get no attribute.
			if (!DownloadHistory.IsDownloadHistorySupportedForType(blockType))
			{
				return;
			}

			if (expandoInformation.GetAttribute("DownloadHistory") == null)
			{
				// The default is the block type name plus "?-0", because DateTime.MinValue.Ticks
				// is 0.
				expandoInformation.AddAttribute("DownloadHistory", typeof(string), blockType.ToString() + "?-" + DateTime.MinValue.Ticks);
			}
		}
	}
}
