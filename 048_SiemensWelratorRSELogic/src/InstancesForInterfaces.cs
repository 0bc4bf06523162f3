/*
 * Registers one creation delegate per interface with the shared InstanceFactory, so code elsewhere
 * asks the factory for an interface and gets a concrete object back. There are two kinds of
 * delegate. CreateInstanceMethod delegates build an object with a constructor. LoadDlcMethod
 * delegates take an IWorkingContext and load a named component through its DlcManager. Every
 * delegate is bound to the one stateless instance in s_Instance. DestroySingleton clears the
 * factory's interface methods, after which SetConfigurationInformation can register them again.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame.KnowHowProtection;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Graph;


namespace Siemens.Welrator.Rse.Logic
{
	/// <summary>
	/// Provides methods for injection of the concret objects.
	/// </summary>
	public class InstancesForInterfaces
	{
		/// <summary>
		/// The constructor is private, so the only instance is the one stored in s_Instance; it
		/// holds no fields and serves only as the target object of the registered delegates.
		/// </summary>
		private InstancesForInterfaces()
		{
		}

		/// <summary>
		/// Called once, from the initializer of s_Instance, to produce the single instance.
		/// </summary>
		private static InstancesForInterfaces InternInstancesForInterfaces()
		{
			return new InstancesForInterfaces();
		}

		/// <summary>
		/// As a static readonly field with an initializer, this is set before any static method of
		/// the class reads it, so the delegates created in SetConfigurationInformation never bind
		/// to a null target.
		/// </summary>
		private static readonly InstancesForInterfaces s_Instance = InternInstancesForInterfaces();


		/// <summary>
		/// Returns true when the factory's interface method list is not empty; a true result does
		/// not show that these particular registrations are the ones present.
		/// </summary>
		private static bool IsSetConfigurationInformation()
		{
			return !InstanceFactory.IsMethodListForInterfacesEmpty();
		}
		/// <summary>
		/// RemoveAllMethodForInterfaces takes no list of types, so this call does not pick out the
		/// entries added in SetConfigurationInformation but acts on the factory's method list as a
		/// whole.
		/// </summary>
		private static void RemoveConfigurationInformation()
		{
			InstanceFactory.RemoveAllMethodForInterfaces();
		}

		/// <summary>
		/// Must run before code asks the factory for any of these interfaces, because the mappings
		/// exist only after these calls. Creating the delegates here does not run the Create or
		/// Load methods; they run later, once for each request the factory passes to them.
		/// </summary>
		public static void SetConfigurationInformation()
		{
			//Injection of model objects
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IRseSettingsService), new CreateInstanceMethod(s_Instance.CreateRseSettingsInstance));
			// The class behind an interface can have a different name, for example
			// IAWLCodeGeneration maps to RseAwlCodeGeneration and IConfiguration to
			// BlConfiguration. Check the matching Create method to see which type is actually
			// built.
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IRseSettingsProxy), new CreateInstanceMethod(s_Instance.CreateRseSettingsProxyInstance));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IHwcnInformationProvider), new CreateInstanceMethod(s_Instance.CreateHwcnInformationProviderInstance));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(ISysDiagGraphReader), new CreateInstanceMethod(s_Instance.CreateSysdiagGraphReader));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IHardwareAnalysis), new CreateInstanceMethod(s_Instance.CreateHardwareAnalysisInstance));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(INodeBaseInfo), new CreateInstanceMethod(s_Instance.CreateNodeBaseInfo));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IAWLCodeGeneration), new CreateInstanceMethod(s_Instance.CreateAWLCodeGeneration));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IIniInformationReader), new CreateInstanceMethod(s_Instance.CreateIniInformationReader));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IIniInformationManager), new CreateInstanceMethod(s_Instance.CreateIniInformationManager));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IObjectFrameAccessorService), new CreateInstanceMethod(s_Instance.CreateObjectFrameAccessorService));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IConfiguration), new CreateInstanceMethod(s_Instance.CreateConfiguration));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(ILoadStringOutOfClassicResources), new CreateInstanceMethod(s_Instance.CreateLoadStringOutOfClassicResources));
			
			// The property container mappings work like the other creation entries: each time the
			// method is invoked it constructs a new container and keeps no reference to it.
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(ICpuInStopDataPropertyContainer), new CreateInstanceMethod(s_Instance.CreateCpuInStopData));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IAlarmEventsDataPropertyContainer), new CreateInstanceMethod(s_Instance.CreateAlarmEventsData));
			
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IOBConfigurationDataPropertyContainer), new CreateInstanceMethod(s_Instance.CreateOBConfigurationData));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IMessageTypeInformationProvider), new CreateInstanceMethod(s_Instance.CreateMessageTypeInformationProvider));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IUserBlockInterfaceDataPropertyContainer), new CreateInstanceMethod(s_Instance.CreateUserBlockInterfaceData));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IOBConfigurationService), new CreateInstanceMethod(s_Instance.CreateIOBConfigurationServiceInstance));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IRseAlarmService), new CreateInstanceMethod(s_Instance.CreateIRseAlarmServiceInstance));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IOBConfigurationPropertyCollection), new CreateInstanceMethod(s_Instance.CreateOBConfigurationPropertyContainerList));
			// This is the one model mapping whose object is built with a constructor argument; see
			// GetRseMetaFileService.
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IRseMetaFileAccess), new CreateInstanceMethod(s_Instance.GetRseMetaFileService));

			//Injection of service components
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(ICommandProcessor), new LoadDlcMethod(s_Instance.LoadDlcCommandProcessor));
			// From here the entries use LoadDlcMethod. Those methods also receive an
			// IWorkingContext and return whatever its DlcManager loads under a fixed component
			// name, rather than constructing a type themselves.
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(ISettingsService), new LoadDlcMethod(s_Instance.LoadDlcSettingsService));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IRseBusinessLogic), new LoadDlcMethod(s_Instance.LoadDlcRseBusinessLogic));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IFeedbackService), new LoadDlcMethod(s_Instance.LoadDlcFeedbackService));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(ISdelForRse), new LoadDlcMethod(s_Instance.LoadDlcSdelForRSE));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IAlarmServices), new LoadDlcMethod(s_Instance.LoadDlcAlarmServices));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IFolderService), new LoadDlcMethod(s_Instance.LoadDlcFolderService));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IReferenceTextView), new LoadDlcMethod(s_Instance.LoadDlcReferenceTextView));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IHwcnBasicsFacade), new LoadDlcMethod(s_Instance.LoadDlcHwcnBasicsFacade));
			// The framework interface ISynchronizeInvoke is mapped like the rest, so the thread
			// synchronizer is obtained through the factory and loaded as a component.
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(System.ComponentModel.ISynchronizeInvoke), new LoadDlcMethod(s_Instance.LoadDlcThreadSynchronizer));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IKnowHowProtectionService), new LoadDlcMethod(s_Instance.LoadDlcKnowHowProtectionService));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IOnlineService), new LoadDlcMethod(s_Instance.LoadDlcOnlineService));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IReleaseManagementService), new LoadDlcMethod(s_Instance.LoadDlcReleaseManagementService));
			// The two hardware meta service entries are the only DLC methods that cast the loaded
			// object to the requested interface with as.
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(ITypePropertyService), new LoadDlcMethod(s_Instance.LoadTypePropertyService));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IHwcnMetaService), new LoadDlcMethod(s_Instance.LoadHwcnMetaService));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IRseDownloadCleanChecker), new LoadDlcMethod(s_Instance.LoadDlcRseDownloadCleanChecker));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IIECPLSystemfolderService), new LoadDlcMethod(s_Instance.LoadDlcSystemFolderService));

			// Creation and DLC registrations are mixed in this last group; each entry must wrap
			// its method in the delegate type that matches that method's parameter list, or the
			// code does not compile.
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IRSECallServiceProvider), new CreateInstanceMethod(s_Instance.CreateRseCallServiceProvider));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IBusinessLogicOBConfiguration), new CreateInstanceMethod(s_Instance.CreateBusinessLogicOBConfiguration));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IBlockGeneration), new CreateInstanceMethod(s_Instance.CreateBlockGeneration));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IUserBlockServiceProvider), new CreateInstanceMethod(s_Instance.CreateUserBlockServiceProvider));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IRseBlockService), new CreateInstanceMethod(s_Instance.CreateIRseBlockServiceInstance));
			InstanceFactory.AddInstanceCreationMethodForInterfaces(typeof(IUserBlockDataCollection), new CreateInstanceMethod(s_Instance.CreateUserBlockData));
			// IBlockService and IBatch are resolved by loading components rather than by calling
			// new.
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IBlockService), new LoadDlcMethod(s_Instance.LoadDlcBlockService));
			InstanceFactory.AddLoadDlcMethodForInterfaces(typeof(IBatch), new LoadDlcMethod(s_Instance.LoadDlcBatchCompiler));
		}
		
		/// <summary>
		/// Only the factory registrations are removed. s_Instance stays in place, so calling
		/// SetConfigurationInformation afterwards rebuilds the mappings against the same target
		/// object.
		/// </summary>
		public static void DestroySingleton()
		{
			RemoveConfigurationInformation();
		}

		/// <summary>
		/// Every creation method accepts the list of requested interfaces to fit the
		/// CreateInstanceMethod signature but never reads it. The object returned depends only on
		/// which interface the method was registered for.
		/// </summary>
		private object CreateRseSettingsInstance(List<Type> interfaces)
		{
			return new RseSettingsService();
		}
		private object CreateRseSettingsProxyInstance(List<Type> interfaces)
		{
			return new RseSettingsProxyV12();
		}
		private object CreateHwcnInformationProviderInstance(List<Type> interfaces)
		{
			return new HwcnInformationProvider();
		}
		private object CreateSysdiagGraphReader(List<Type> interfaces)
		{
			return new SysdiagGraphReader();
		}
		private object CreateHardwareAnalysisInstance(List<Type> interfaces)
		{
			return new HardwareAnalysis();
		}
		private object CreateNodeBaseInfo(List<Type> interfaces)
		{
			return new NodeBaseInfo();
		}
		private object CreateAWLCodeGeneration(List<Type> interfaces)
		{
			// Registered for IAWLCodeGeneration, so a request for that interface yields an
			// RseAwlCodeGeneration.
			return new RseAwlCodeGeneration();
		}
		private object CreateIniInformationReader(List<Type> interfaces)
		{
			return new IniInformationReader();
		}
		private object CreateIniInformationManager(List<Type> interfaces)
		{
			return new IniInformationManager();
		}
		private object CreateObjectFrameAccessorService(List<Type> interfaces)
		{
			return new ObjectFrameAccessorService();
		}
		private object CreateConfiguration(List<Type> interfaces)
		{
			// Registered for IConfiguration; the object built is a BlConfiguration.
			return new BlConfiguration();
		}
		private object CreateLoadStringOutOfClassicResources(List<Type> interfaces)
		{
			return new LoadStringOutOfClassicResources();
		}
		private object CreateCpuInStopData(List<Type> interfaces)
		{
			return new CpuInStopDataPropertyContainer();
		}
		private object CreateAlarmEventsData(List<Type> interfaces)
		{
			return new AlarmEventsDataPropertyContainer();
		}
		private object CreateOBConfigurationData(List<Type> interfaces)
		{
			return new OBConfigurationDataPropertyContainer();
		}
		private object CreateMessageTypeInformationProvider(List<Type> interfaces)
		{
			return new MessageTypeInformationProvider();
		}
		private object CreateUserBlockInterfaceData(List<Type> interfaces)
		{
			return new UserBlockInterfaceDataPropertyContainer();
		}
		/// <summary>
		/// Every DLC method reads workingContext.DlcManager, so a null working context makes the
		/// call throw NullReferenceException before any loading starts. Like the creation methods,
		/// these methods ignore the interfaces list.
		/// </summary>
		private object LoadDlcSdelForRSE(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Simatic.SystemDiagnosis.Sdel.SdelSite");
		}
		private object LoadDlcAlarmServices(List<Type> interfaces, IWorkingContext workingContext)
		{
            return workingContext.DlcManager.Load("Siemens.Simatic.AlarmServices");
		}
		private object CreateIOBConfigurationServiceInstance(List<Type> interfaces)
		{
			return new OBConfigurationService();
		}
		private object CreateIRseAlarmServiceInstance(List<Type> interfaces)
		{
			return new RseAlarmService();
		}
		private object CreateOBConfigurationPropertyContainerList(List<Type> interfaces)
		{
			return new IobConfigurationPropertyCollection();
		}
		private object GetRseMetaFileService(List<Type> interfaces)
		{
			// Passes the fixed string "Systemdiagnostics" to the constructor, so every object
			// returned for IRseMetaFileAccess is built with that same argument.
			return new RseMetaFileAccess("Systemdiagnostics");
		}

		private object LoadTypePropertyService(List<Type> interfaces, IWorkingContext workingContext)
		{
			// The as cast yields null instead of throwing when the loaded object does not
			// implement ITypePropertyService, so this method can hand null back to the factory.
			return workingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Meta.TypePropertyService", true) as ITypePropertyService;
		}
		private object LoadHwcnMetaService(List<Type> interfaces, IWorkingContext workingContext)
		{
			// Same pattern for IHwcnMetaService: a loaded object of any other type comes back as
			// null.
			return workingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Meta.HwcnMetaService", true) as IHwcnMetaService;
		}
		private object LoadDlcCommandProcessor(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
		}
		private object LoadDlcBlockService(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("PlcLanguages.BlockLogic.BlockService");
		}
		private object LoadDlcCompileService(IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Automation.DomainServices.CompileService.CompileService", true);
		}
		private object LoadDlcSettingsService(List<Type> interfaces, IWorkingContext workingContext)
		{
			// Like the feedback service and the two meta services, this load passes true as a
			// second argument to Load; the other registered loads use the single-argument call.
			return workingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService", true);
		}
		private object LoadDlcRseBusinessLogic(List<Type> interfaces, IWorkingContext workingContext)
		{
			// The component name is a string literal. A mistyped or renamed component is not
			// caught at compile time and only shows up when Load runs.
			return workingContext.DlcManager.Load("Siemens.Simatic.Rse.Logic.Services.RseBusinessLogic");
		}
		private object LoadDlcFeedbackService(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService", true);
		}
		private object LoadDlcFolderService(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Automation.DomainServices.FolderService");
		}
		private object LoadDlcReferenceTextView(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Automation.FrameApplication.Localization.ProjectLanguages");
		}
		private object LoadDlcHwcnBasicsFacade(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade");
		}
		private object LoadDlcBatchCompiler(List<Type> interfaces, IWorkingContext workingContext)
		{
			// Backs the IBatch registration near the end of SetConfigurationInformation.
			return workingContext.DlcManager.Load("BlockLogic.Batch");
		}
		private object LoadDlcThreadSynchronizer(List<Type> interfaces, IWorkingContext workingContext)
		{
		    // Backs the ISynchronizeInvoke mapping, so thread synchronization comes from a loaded
		    // component rather than a type in this assembly.
		    return workingContext.DlcManager.Load("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer");
		}
		private object LoadDlcKnowHowProtectionService(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.KnowHowProtection");
		}
		private object LoadDlcSystemFolderService(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("PlcLanguages.Blocklogic.SystemfolderService");
		}
		private object LoadDlcOnlineService(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService");
		}
		private object LoadDlcReleaseManagementService(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService");
		}
		private object LoadDlcRseDownloadCleanChecker(List<Type> interfaces, IWorkingContext workingContext)
		{
			return workingContext.DlcManager.Load("Siemens.Simatic.Rse.Logic.BusinessLogic.RseDownloadCleanChecker");
		}
		/// <summary>
		/// The remaining creation methods back the block and call mappings in the last group of
		/// SetConfigurationInformation and follow the same pattern of one new object per
		/// invocation.
		/// </summary>
		private object CreateIRseBlockServiceInstance(List<Type> interfaces)
		{
			return new RseBlockService();
		}
		private object CreateBusinessLogicOBConfiguration(List<Type> interfaces)
		{
			return new BusinessLogicOBConfiguration();
		}
		private object CreateRseCallServiceProvider(List<Type> interfaces)
		{
			return new RseCallServiceProvider();
		}
		private object CreateBlockGeneration(List<Type> interfaces)
		{
			return new BlockGeneration();
		}
		private object CreateUserBlockServiceProvider(List<Type> interfaces)
		{
			return new UserBlockServiceProvider();
		}
		private object CreateUserBlockData(List<Type> interfaces)
		{
			// IUserBlockDataCollection maps to UserBlockDataCollectionCollection, and each
			// invocation constructs a fresh, separate collection.
			return new UserBlockDataCollectionCollection();
		}
	}
}
