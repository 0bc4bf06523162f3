/*
 * Acts as the IServiceProvider for the RSE logic. GetService maps a requested interface type to a
 * property. That property either loads a shared component through InstanceFactory.LoadDlc or the
 * working context, or creates an RSE-local service once and caches it in a field. Most locally
 * created services get Init(this), so they resolve their own dependencies back through this same
 * provider. The constructor supplies the working context and business logic. Dispose disposes the
 * settings and block services, drops cached references and clears the working context.
 */
using System;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame.KnowHowProtection;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Graph;

namespace Siemens.Welrator.Rse.Logic.Services
{
	internal class RseServiceProvider : IServiceProvider, IDisposable
	{
		/// <summary>
		/// Source for every DLC load and resolver lookup. Dispose sets it to null; RseCoreContext
		/// is the only member that checks it for null.
		/// </summary>
		private IWorkingContext m_WorkingContext;

		private IRseBusinessLogic m_RseBusinessLogic;

		private IRseBlockService m_RseBlockService;

		private IOBConfigurationService m_OBConfigurationService;

		private IBusinessLogicOBConfiguration m_BusinessLogicOBConfiguration;

		private IHwcnInformationProvider m_HwcnInformationProvider;

		private IRseAlarmService m_RseAlarmService;

		private IRseSettingsService m_RseSettings;

		private IRseMetaDataService m_MetaDataService;

		private IUserBlockServiceProvider m_UserBlockServiceProvider;

		private ISysDiagGraphReader m_SysdiagGraphReader;

		private IRSECallServiceProvider m_RseCallServiceProvider;

		private IIniInformationManager m_IniInformationManager;

		private IObjectFrameAccessorService m_LazyLoadedObjectFrameAccessorService;

		private IRseAlarmTemplateService m_LazyLoadedRseAlarmTemplateService;

		private IRseMetaFileAccess m_LazyLoadedMetaService;

		/// <summary>
		/// Kept once LoadDlc returns non-null; a null result leaves it unset, so the next read
		/// loads again.
		/// </summary>
		private IReleaseManagementService m_ReleaseManagementService;

		private IRseDownloadCleanChecker m_RseDownloadCleanChecker;

		private IIECPLSystemfolderService m_SystemFolderService;

		/// <summary>
		/// Set by Dispose(bool) so that repeated calls do nothing; no other member checks it.
		/// </summary>
		private bool m_IsDisposed;

		/// <summary>
		/// Expression-bodied properties keep no field, so each read calls InstanceFactory.LoadDlc
		/// again. The direct cast throws InvalidCastException if the loaded object doesn't
		/// implement the interface.
		/// </summary>
		internal IFeedbackService FeedbackService => (IFeedbackService)InstanceFactory.LoadDlc(typeof(IFeedbackService), m_WorkingContext);

		internal IRseBusinessLogic RseBusinessLogic => m_RseBusinessLogic;

		internal IAlarmServices AlarmServices => (IAlarmServices)InstanceFactory.LoadDlc(typeof(IAlarmServices), m_WorkingContext);

		/// <summary>
		/// Resolved through the context's DlcResolver rather than InstanceFactory, and not
		/// reachable through GetService.
		/// </summary>
		internal IPrimaryProjectManager ProjectManager => m_WorkingContext.DlcResolver.Get<IPrimaryProjectManager>();

		internal ISettingsService SettingsService => (ISettingsService)InstanceFactory.LoadDlc(typeof(ISettingsService), m_WorkingContext);

		internal Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Graph.ISdelForRse SdelForRse => (Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Graph.ISdelForRse)InstanceFactory.LoadDlc(typeof(Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Graph.ISdelForRse), m_WorkingContext);

		internal IHwcnBasicsFacade HwcnBasicsFacade => (IHwcnBasicsFacade)InstanceFactory.LoadDlc(typeof(IHwcnBasicsFacade), m_WorkingContext);

		internal ICommandProcessor CommandProcessor => (ICommandProcessor)InstanceFactory.LoadDlc(typeof(ICommandProcessor), m_WorkingContext);

		internal IFolderService FolderService => (IFolderService)InstanceFactory.LoadDlc(typeof(IFolderService), m_WorkingContext);

		internal IReferenceTextView ReferenceTextView => (IReferenceTextView)InstanceFactory.LoadDlc(typeof(IReferenceTextView), m_WorkingContext);

		internal System.ComponentModel.ISynchronizeInvoke ThreadSynchronizer => (System.ComponentModel.ISynchronizeInvoke)InstanceFactory.LoadDlc(typeof(System.ComponentModel.ISynchronizeInvoke), m_WorkingContext);

		internal IKnowHowProtectionService KnowHowProtectionService => (IKnowHowProtectionService)InstanceFactory.LoadDlc(typeof(IKnowHowProtectionService), m_WorkingContext);

		internal IXRefInformation XRefInformation
		{
			get
			{
				// Loaded by class id as a project-independent component; the as-cast yields null
				// instead of throwing if the object isn't an IXRefInformation.
				string clsid = "Siemens.Welrator.PlcLanguages.PLCrossRef.XRefInformation";
				return m_WorkingContext.DlcManager.Load(clsid, isProjectIndependent: true) as IXRefInformation;
			}
		}

		internal ITypePropertyService TypePropertyService => (ITypePropertyService)InstanceFactory.LoadDlc(typeof(ITypePropertyService), m_WorkingContext);

		internal IHwcnMetaService HwcnMetaService => (IHwcnMetaService)InstanceFactory.LoadDlc(typeof(IHwcnMetaService), m_WorkingContext);

		internal IOnlineService OnlineService => (IOnlineService)InstanceFactory.LoadDlc(typeof(IOnlineService), m_WorkingContext);

		internal Version ProjectCompatibilityVersion
		{
			get
			{
				// Returns null when the service can't be loaded, and GetService hands that null
				// back for a Version request.
				if (m_ReleaseManagementService == null)
				{
					m_ReleaseManagementService = (IReleaseManagementService)InstanceFactory.LoadDlc(typeof(IReleaseManagementService), m_WorkingContext);
				}
				if (m_ReleaseManagementService != null)
				{
					return m_ReleaseManagementService.ProjectCompatibilityVersion;
				}
				return null;
			}
		}
		internal IRseDownloadCleanChecker RseDownloadCleanChecker
		{
			get
			{
				if (m_RseDownloadCleanChecker == null)
				{
					// Init(this) runs only on a non-null result, so a failed load leaves the field
					// null and is retried on the next read.
					m_RseDownloadCleanChecker = (IRseDownloadCleanChecker)InstanceFactory.LoadDlc(typeof(IRseDownloadCleanChecker), m_WorkingContext);
					if (m_RseDownloadCleanChecker != null)
					{
						m_RseDownloadCleanChecker.Init(this);
					}
				}
				return m_RseDownloadCleanChecker;
			}
		}

		internal object CultureManager
		{
			get
			{
				// Builds a new CRseCultureManager on every read and caches nothing. The result is
				// typed as object, so GetService matches this request by type name rather than
				// typeof.
				CRseCultureManager cRseCultureManager = new CRseCultureManager(m_WorkingContext);
				return cRseCultureManager.CultureManager;
			}
		}

		internal object RseCoreContext
		{
			get
			{
				// After Dispose has cleared the working context, this returns null instead of
				// throwing.
				if (m_WorkingContext != null)
				{
					string clsid = "Siemens.Automation.ObjectFrame.CoreContext";
					return m_WorkingContext.DlcManager.Load(clsid);
				}
				return null;
			}
		}

		internal IRseBlockService RseBlockService
		{
			get
			{
				if (m_RseBlockService == null)
				{
					// Created on first read, then Init(this) lets the service fetch its
					// dependencies from this provider. The field is set before Init, so a request
					// for the same type made during Init returns this same, not yet initialized,
					// instance instead of creating another.
					m_RseBlockService = (IRseBlockService)InstanceFactory.CreateInstance(typeof(IRseBlockService));
					m_RseBlockService.Init(this);
				}
				return m_RseBlockService;
			}
		}

		internal IOBConfigurationService OBConfigurationService
		{
			get
			{
				if (m_OBConfigurationService == null)
				{
					m_OBConfigurationService = (IOBConfigurationService)InstanceFactory.CreateInstance(typeof(IOBConfigurationService));
					m_OBConfigurationService.Init(this);
				}
				return m_OBConfigurationService;
			}
		}

		internal IBusinessLogicOBConfiguration BusinessLogicOBConfiguration
		{
			get
			{
				if (m_BusinessLogicOBConfiguration == null)
				{
					m_BusinessLogicOBConfiguration = (IBusinessLogicOBConfiguration)InstanceFactory.CreateInstance(typeof(IBusinessLogicOBConfiguration));
					m_BusinessLogicOBConfiguration.Init(this);
				}
				return m_BusinessLogicOBConfiguration;
			}
		}

		internal IHwcnInformationProvider HwcnInformationProvider
		{
			get
			{
				if (m_HwcnInformationProvider == null)
				{
					m_HwcnInformationProvider = (IHwcnInformationProvider)InstanceFactory.CreateInstance(typeof(IHwcnInformationProvider));
					m_HwcnInformationProvider.Init(this);
				}
				return m_HwcnInformationProvider;
			}
		}

		internal IRseAlarmService RseAlarmService
		{
			get
			{
				if (m_RseAlarmService == null)
				{
					m_RseAlarmService = (IRseAlarmService)InstanceFactory.CreateInstance(typeof(IRseAlarmService));
					m_RseAlarmService.Init(this);
				}
				return m_RseAlarmService;
			}
		}

		internal IRseSettingsService RseSettings
		{
			get
			{
				if (m_RseSettings == null)
				{
					m_RseSettings = (IRseSettingsService)InstanceFactory.CreateInstance(typeof(IRseSettingsService));
					m_RseSettings.Init(this);
				}
				return m_RseSettings;
			}
		}

		internal IRseMetaDataService RseMetaDataService
		{
			get
			{
				if (m_MetaDataService == null)
				{
					// Built directly rather than through InstanceFactory, but follows the same
					// create-then-Init order.
					m_MetaDataService = new RseMetaDataService();
					m_MetaDataService.Init(this);
				}
				return m_MetaDataService;
			}
		}

		internal IUserBlockServiceProvider UserBlockServiceProvider
		{
			get
			{
				if (m_UserBlockServiceProvider == null)
				{
					m_UserBlockServiceProvider = (IUserBlockServiceProvider)InstanceFactory.CreateInstance(typeof(IUserBlockServiceProvider));
					m_UserBlockServiceProvider.Init(this);
				}
				return m_UserBlockServiceProvider;
			}
		}

		internal ISysDiagGraphReader SysdiagGraphReader
		{
			get
			{
				if (m_SysdiagGraphReader == null)
				{
					m_SysdiagGraphReader = (ISysDiagGraphReader)InstanceFactory.CreateInstance(typeof(ISysDiagGraphReader));
					m_SysdiagGraphReader.Init(this);
				}
				return m_SysdiagGraphReader;
			}
		}

		internal IIniInformationManager IniInformationManager
		{
			get
			{
				if (m_IniInformationManager == null)
				{
					// Unlike most cached services, this one gets no Init call and so holds no
					// reference to this provider. ObjectFrameAccessorService and RseMetaFileAccess
					// are the same.
					m_IniInformationManager = (IIniInformationManager)InstanceFactory.CreateInstance(typeof(IIniInformationManager));
				}
				return m_IniInformationManager;
			}
		}

		internal IObjectFrameAccessorService ObjectFrameAccessorService
		{
			get
			{
				if (m_LazyLoadedObjectFrameAccessorService == null)
				{
					m_LazyLoadedObjectFrameAccessorService = (IObjectFrameAccessorService)InstanceFactory.CreateInstance(typeof(IObjectFrameAccessorService));
				}
				return m_LazyLoadedObjectFrameAccessorService;
			}
		}

		internal IRseAlarmTemplateService RseAlarmTemplateService
		{
			get
			{
				if (m_LazyLoadedRseAlarmTemplateService == null)
				{
					m_LazyLoadedRseAlarmTemplateService = new RseAlarmTemplateService();
					m_LazyLoadedRseAlarmTemplateService.Init(this);
				}
				return m_LazyLoadedRseAlarmTemplateService;
			}
		}

		internal IRseMetaFileAccess RseMetaFileAccess
		{
			get
			{
				if (m_LazyLoadedMetaService == null)
				{
					m_LazyLoadedMetaService = (IRseMetaFileAccess)InstanceFactory.CreateInstance(typeof(IRseMetaFileAccess));
				}
				return m_LazyLoadedMetaService;
			}
		}

		internal IIECPLSystemfolderService SystemFolderService
		{
			get
			{
				if (m_SystemFolderService == null)
				{
					m_SystemFolderService = (IIECPLSystemfolderService)InstanceFactory.LoadDlc(typeof(IIECPLSystemfolderService), m_WorkingContext);
				}
				return m_SystemFolderService;
			}
		}

		internal IRSECallServiceProvider RseCallServiceProvider
		{
			get
			{
				if (m_RseCallServiceProvider == null)
				{
					// Here the field is assigned only after Init returns. A request for this
					// service made during its own Init therefore creates a second instance rather
					// than reusing the first.
					RseCallServiceProvider rseCallServiceProvider = new RseCallServiceProvider();
					rseCallServiceProvider.Init(this);
					m_RseCallServiceProvider = rseCallServiceProvider;
				}
				return m_RseCallServiceProvider;
			}
		}

		internal IBlockService BlockService => (IBlockService)InstanceFactory.LoadDlc(typeof(IBlockService), m_WorkingContext);

		internal IBatch BatchIecplCompiler => (IBatch)InstanceFactory.LoadDlc(typeof(IBatch), m_WorkingContext);

		/// <summary>
		/// Stores both arguments without checks. The business logic object is never created here;
		/// RseBusinessLogic and GetService return the one passed in.
		/// </summary>
		internal RseServiceProvider(IWorkingContext workingContext, IRseBusinessLogic rseBusinessLogicDlc)
		{
			m_WorkingContext = workingContext;
			m_RseBusinessLogic = rseBusinessLogicDlc;
		}

		/// <summary>
		/// Compares serviceType against each supported type in turn and returns the first match's
		/// property, so a request may create, load or initialize a service as a side effect. For
		/// example, the first request for IRseAlarmService creates it and calls Init(this), and a
		/// second request returns the cached instance. Unmatched types return null.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IRseBusinessLogic))
			{
				return RseBusinessLogic;
			}
			if (serviceType == typeof(IOBConfigurationService))
			{
				return OBConfigurationService;
			}
			if (serviceType == typeof(IBusinessLogicOBConfiguration))
			{
				return BusinessLogicOBConfiguration;
			}
			if (serviceType == typeof(IHwcnInformationProvider))
			{
				return HwcnInformationProvider;
			}
			if (serviceType == typeof(IRseBlockService))
			{
				return RseBlockService;
			}
			if (serviceType == typeof(IRseAlarmService))
			{
				return RseAlarmService;
			}
			if (serviceType == typeof(IAlarmServices))
			{
				return AlarmServices;
			}
			if (serviceType == typeof(IRseSettingsService))
			{
				return RseSettings;
			}
			if (serviceType == typeof(ISettingsService))
			{
				return SettingsService;
			}
			if (serviceType == typeof(IRseMetaDataService))
			{
				return RseMetaDataService;
			}
			if (serviceType == typeof(ISdelForRse))
			{
				return SdelForRse;
			}
			if (serviceType == typeof(IHwcnBasicsFacade))
			{
				return HwcnBasicsFacade;
			}
			if (serviceType == typeof(ICommandProcessor))
			{
				return CommandProcessor;
			}
			if (serviceType == typeof(IUserBlockServiceProvider))
			{
				return UserBlockServiceProvider;
			}
			if (serviceType == typeof(ISysDiagGraphReader))
			{
				return SysdiagGraphReader;
			}
			if (serviceType == typeof(IFeedbackService))
			{
				return FeedbackService;
			}
			if (serviceType == typeof(IFolderService))
			{
				return FolderService;
			}
			if (serviceType == typeof(IOnlineService))
			{
				return OnlineService;
			}
			// A request for System.Version returns the project compatibility version, which is a
			// value rather than a service and may be null.
			if (serviceType == typeof(Version))
			{
				return ProjectCompatibilityVersion;
			}
			if (serviceType == typeof(IReferenceTextView))
			{
				return ReferenceTextView;
			}
			if (serviceType == typeof(IIniInformationManager))
			{
				return IniInformationManager;
			}
			if (serviceType == typeof(IObjectFrameAccessorService))
			{
				return ObjectFrameAccessorService;
			}
			if (serviceType == typeof(System.ComponentModel.ISynchronizeInvoke))
			{
				return ThreadSynchronizer;
			}
			if (serviceType == typeof(IRseAlarmTemplateService))
			{
				return RseAlarmTemplateService;
			}
			if (serviceType == typeof(IRseMetaFileAccess))
			{
				return RseMetaFileAccess;
			}
			if (serviceType == typeof(IKnowHowProtectionService))
			{
				return KnowHowProtectionService;
			}
			if (serviceType == typeof(IXRefInformation))
			{
				return XRefInformation;
			}
			if (serviceType == typeof(ITypePropertyService))
			{
				return TypePropertyService;
			}
			if (serviceType == typeof(IHwcnMetaService))
			{
				return HwcnMetaService;
			}
			if (serviceType == typeof(IRseDownloadCleanChecker))
			{
				return RseDownloadCleanChecker;
			}
			// These two types are matched by their full name string, not by typeof, and both
			// properties produce new or freshly loaded objects on each call. A null serviceType
			// passes every earlier comparison and throws NullReferenceException here.
			if (serviceType.ToString() == "Siemens.Automation.ObjectFrame.ICultureManager")
			{
				return CultureManager;
			}
			if (serviceType.ToString() == "Siemens.Automation.ObjectFrame.ICoreContext")
			{
				return RseCoreContext;
			}
			if (serviceType == typeof(IIECPLSystemfolderService))
			{
				return SystemFolderService;
			}
			if (serviceType == typeof(IBlockService))
			{
				return BlockService;
			}
			if (serviceType == typeof(IBatch))
			{
				return BatchIecplCompiler;
			}

			if (serviceType == typeof(IRSECallServiceProvider))
			{
				return RseCallServiceProvider;
			}
			return null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~RseServiceProvider()
		{
			Dispose(false);
		}

		/// <summary>
		/// With userTriggered true, disposes the settings and block services and drops the other
		/// listed references and the working context. From the finalizer it only marks the object
		/// disposed. Cached services not listed here keep their references.
		/// </summary>
		private void Dispose(bool userTriggered)
		{
			if (!m_IsDisposed)
			{
				if (userTriggered)
				{
					// Only these two services are disposed. Each instance must implement
					// IDisposable, because the cast throws InvalidCastException otherwise.
					if (m_RseSettings != null)
					{
						((IDisposable)m_RseSettings).Dispose();
						m_RseSettings = null;
					}
					if (m_RseBlockService != null)
					{
						((IDisposable)m_RseBlockService).Dispose();
						m_RseBlockService = null;
					}
					m_HwcnInformationProvider = null;
					m_MetaDataService = null;
					m_OBConfigurationService = null;
					m_RseAlarmService = null;
					m_RseSettings = null;
					m_WorkingContext = null;
				}
				// The assertion fails only on the finalizer path, that is, when Dispose() was
				// never called.
				RseHelper.Assert(userTriggered, "Missing call to Dispose. May result in unnecessary memory consumption!");
				m_IsDisposed = true;
			}
		}
	}
}
