using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.CommonServices.ReleaseManagement.Features;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Toolbox.OnlineAdapter;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal;
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.Lang.BRIVOBEX;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.PlcLanguages.BlockLogic.SpecialBlocks;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.Debug.BL;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.OOP;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryContent;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;

namespace Siemens.Welrator.Lang.Toolbox
{
  /// <summary>
  /// Per-context service registry. Each entry holds the service itself, a dlc id string loaded on
  /// first request, or a DelayCreateService run on first request. After its first request, an entry
  /// holds the created object. Unknown types fall through to the shared standard-services container
  /// for the working context.
  /// </summary>
  public class ServiceContainer
    : IServiceContainer,
      System.IServiceProvider
  {
    /// <summary>
    /// The working context or dlc the container belongs to.
    /// </summary>
    private readonly object m_Context;

    /// <summary>
    /// Map service type to service, dlc id or delayed creation.
    /// </summary>
    private PEDictionary<System.Type, object> m_Services;

    /// <summary>
    /// The working context of the container.
    /// </summary>
    private IWorkingContext WorkingContext
    {
      // When built from a dlc, the working context is read from the dlc on each access. The cast
      // cannot fail because the constructors only accept these two kinds.
      get
      {
        var workingContext = m_Context as IWorkingContext;
        if (workingContext != null)
        {
          return workingContext;
        }
        return ((IDlc)m_Context).WorkingContext;
      }
    }

    /// <summary>
    /// Creates a container for the given working context.
    /// </summary>
    /// <summary>
    /// A container of its own services (and of its parent's, where one is set) only, with no working context to load
    /// standard services from.
    /// </summary>
    public ServiceContainer()
    {
    }

    public ServiceContainer(IWorkingContext workingContext)
    {
      if (workingContext == null)
      {
        throw new ArgumentNullException("workingContext");
      }
      m_Context = workingContext;
    }

    /// <summary>
    /// Creates a container for the given dlc.
    /// </summary>
    public ServiceContainer(IDlc dlc)
    {
      if (dlc == null)
      {
        throw new ArgumentNullException("dlc");
      }
      m_Context = dlc;
    }

    /// <summary>
    /// Disposes all disposable services and clears the container.
    /// </summary>
    public void DisposeServices()
    {
      if (m_Services == null)
      {
        return;
      }
      // Only entries already resolved to objects get disposed. A dlc id string or a
      // DelayCreateService that was never requested is not IDisposable and is skipped.
      foreach (object service in m_Services.Values)
      {
        (service as IDisposable)?.Dispose();
      }
      // Setting this to null lets a later AddService start a fresh dictionary instead of reusing
      // disposed services.
      m_Services = null;
    }

    /// <summary>
    /// Adds a service, a dlc id or a delayed creation for the given service type.
    /// </summary>
    public void AddService(System.Type serviceType, object service)
    {
      if (m_Services == null)
      {
        m_Services = new PEDictionary<System.Type, object>();
      }
      // A second registration for the same type replaces the first without disposing it.
      m_Services[serviceType] = service;
    }

    /// <summary>
    /// Removes the service for the given service type.
    /// </summary>
    public void RemoveService(System.Type serviceType)
    {
      m_Services?.Remove(serviceType);
    }

    /// <summary>
    /// Gets a service for the given service type.
    /// </summary>
    /// <param name="serviceType">The type of the service to get.</param>
    /// <returns>Returns the requested service.</returns>
    public object GetService(System.Type serviceType)
    {
      object service;
      if (m_Services != null && m_Services.TryGetValue(serviceType, out service))
      {
        // A string value is taken to be a dlc id, so a service that really is a string cannot be
        // stored here.
        var dlcId = service as string;
        if (dlcId != null)
        {
          service = WorkingContext.DlcManager.Load(dlcId);
          // The loaded object replaces the id, so the load runs only once per type. A null result
          // is cached too and is not retried.
          m_Services[serviceType] = service;
        }
        else
        {
          var delayCreate = service as DelayCreateService;
          if (delayCreate != null)
          {
            // The factory gets this container, so it resolves from the requesting context. Its
            // result, null included, replaces the factory.
            service = delayCreate.Invoke(this, serviceType);
            m_Services[serviceType] = service;
          }
        }
      }
      else
      {
        // The parent is fixed on first use, so a parent set before the first miss is kept and the
        // standard services are not consulted.
        if (ParentServiceProvider == null)
        {
          ParentServiceProvider = m_Context == null ? new NullServiceProvider() : GetStandardServices(WorkingContext);
        }
        service = ParentServiceProvider.GetService(serviceType);
      }
      return service;
    }

    /// <summary>
    /// The provider asked for services not held by this container.
    /// </summary>
    public System.IServiceProvider ParentServiceProvider { get; set; }

    #region standardServices

    /// <summary>
    /// map context to service container holding standard services for the context.
    ///
    /// The first match from the start of the list is used to create the context, therefore,
    /// the containers for the most specialised contexts must have the lowest index.
    ///
    /// The list have to be lock-free. For this reason the setter of the property is synchronized
    /// by a object and sets a list of size n+1. The change of the list is published by assigning the new list
    /// to the static variable s_StandardServices (assignment of the reference is atomic operation).
    /// </summary>
    static List<KeyValuePair<IWorkingContext, ServiceContainer>> s_StandardServices =
      new List<KeyValuePair<IWorkingContext, ServiceContainer>>();

    /// <summary>
    /// Synchronizes the insert and remove of standard services.
    /// The object is created once when the class is initialized.
    /// </summary>
    private static readonly object s_StandardServicesSyncObject = new object();

    /// <summary>
    /// Get the standard services that are independant of one specific view.
    /// </summary>
    private static ServiceContainer GetStandardServices(IWorkingContext context)
    {
      // Reads whatever list was last published, without a lock. Two threads that both miss can
      // each build and insert a container for the same context, and the first match in the list
      // wins.
      foreach (var pair in s_StandardServices)
      {
        if (context == pair.Key)
        {
          return pair.Value;
        }
      }

      var standardServices = new ServiceContainer(context);

      // Registering by dlc id string defers loading until the first GetService for that type.
      standardServices.AddService(typeof(ICommandProcessor), "Siemens.Automation.CommonServices.CommandProcessor");

      standardServices.AddService(typeof(IWorkingContext), context);

      standardServices.AddService(typeof(ICorePersistence),
        new DelayCreateService(
          delegate(ServiceContainer container, System.Type serviceType)
          {
            // This assumes that the container is created in the correct context. Normally when the container is
            // created this is not necessary.
            IWorkingContext context2 = container.WorkingContext;
            // First try persistence in the requesting context. If none exists there, fall back to
            // the working context of the primary project. Null is returned when there is no
            // primary project manager or no primary project.
            ICorePersistence persistence =
              ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).TryLoadDlc<ICorePersistence>(context2, "Siemens.Automation.ObjectFrame.CorePersistence");
            if (null == persistence)
            {
              var p = container.WorkingContext.DlcResolver.Get<IPrimaryProjectManager>();
              if (p == null)
                return null;
              // If activated the LightwGeight IEC 61131 client attempts the load a TIA persistence.
              ITiaProject tiaProject = p.PrimaryProject;
              if (null == tiaProject)
              {
                return null;
              }

              persistence =
                ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).TryLoadDlc<ICorePersistence>(tiaProject.WorkingContext, "Siemens.Automation.ObjectFrame.CorePersistence");
            }

            return persistence;
          }));

      standardServices.AddService(typeof(ICoreContext), "Siemens.Automation.ObjectFrame.CoreContext");


      standardServices.AddService(typeof(IReleaseManagementService), "Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService");
      standardServices.AddService(typeof(IPackageContainerService), "Siemens.Automation.CommonServices.ReleaseManagement.PackageContainerService");
      standardServices.AddService(typeof(INameService), "Siemens.Automation.ObjectFrame.NameService");
      standardServices.AddService(typeof(ITagService), "Siemens.Automation.DomainServices.TagService");
      standardServices.AddService(typeof(IAddressService), "Siemens.Automation.DomainServices.AddressService");
      standardServices.AddService(typeof(IElementaryDataTypeService), "Siemens.Automation.DomainServices.ElementaryDataTypeService");
      standardServices.AddService(typeof(IFolderService), "Siemens.Automation.DomainServices.FolderService");
      standardServices.AddService(typeof(IOnlineCommandInvoke), "Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
      standardServices.AddService(typeof(ISettingsService), "Siemens.Automation.CommonServices.SettingsService");
      standardServices.AddService(typeof(IFeedbackService), "Siemens.Automation.CommonServices.FeedbackService");
      standardServices.AddService(typeof(Automation.CommonServices.IGenericBrowser), "Siemens.Automation.CommonServices.GenericBrowser");
      // View-only services are registered only for view contexts. Other contexts get null for them
      // through the null parent.
      if (context.IsViewContext)
      {
        standardServices.AddService(typeof(IViewManager), "Siemens.Automation.FrameApplication.ViewManager");
        standardServices.AddService(typeof(ICommandRouter), "Siemens.Automation.CommonServices.CommandRouter");
        standardServices.AddService(typeof(ISelectionProvider), "Siemens.Automation.CommonServices.SelectionProvider");
        standardServices.AddService(typeof(IClipboardService), "Siemens.Automation.CommonServices.ClipboardService.Clipboard");
        standardServices.AddService(typeof(IUndoManager), "Siemens.Automation.CommonServices.UndoManager");
        standardServices.AddService(typeof(IActiveView), "Siemens.Automation.FrameApplication.ActiveEditorService");
        standardServices.AddService(typeof(Automation.FrameApplication.IMenuService), "Siemens.Automation.FrameApplication.Menu.MenuService");
      }
      standardServices.AddService(typeof(Siemens.Welrator.HwConfiguration.Basics.Basics.IHwcnBasicsFacade), (string)DlcIds.Hwcn.HwcnBasicsFacade);
      standardServices.AddService(typeof(IClassifier), "Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService");

      standardServices.AddService(typeof(IEngineeringState), "Siemens.Automation.Openness.State");
      standardServices.AddService(typeof(IHSystemInformation), "Siemens.Simatic.HwConfiguration.BusinessLogic.HSystemInformation");

      standardServices.AddService(typeof(ISWTargetResolver), new DelayCreateService(
        delegate (ServiceContainer container, System.Type serviceType) {
          return container.WorkingContext.DlcResolver.Get<ISWTargetResolver>();
        }
      ));

      // after elementary services forward all initialized helper services from former PLInternalServiceFacade
      standardServices.AddService(typeof(IBlockService), "PlcLanguages.BlockLogic.BlockService");
      // Several interfaces share one dlc id, for example the two PLCLibraryService interfaces.
      // Each type loads and caches its own result independently.
      standardServices.AddService(typeof(IOOPService), "PlcLanguages.BlockLogic.OOPService");
      standardServices.AddService(typeof(VELVOTROLibraryService), "BlockLogic.PLCLibraryService");
      standardServices.AddService(typeof(VELVOTROLibraryServiceInternal), "BlockLogic.PLCLibraryService");
      standardServices.AddService(typeof(ICompilerDescriptionService), "PlcLanguages.BlockLogic.CompilerDescriptionService");
      standardServices.AddService(typeof(ILibraryVersionService), "Siemens.Simatic.PlcLanguages.BlockLogic.LibraryVersionService");
      standardServices.AddService(typeof(ILibraryContentService), "Siemens.Simatic.PlcLanguages.BlockLogic.LibraryContentService");
      standardServices.AddService(typeof(ILibraryContentServiceInternal), "Siemens.Simatic.PlcLanguages.BlockLogic.LibraryContentService");
      standardServices.AddService(typeof(IParserUtilities), "BlockLogic.ParserUtilities");
      standardServices.AddService(typeof(ISyntaxCheck), "BlockLogic.SyntaxCheck");
      standardServices.AddService(typeof(IDebugService), "PlcLanguages.BlockLogic.DebugService");
      standardServices.AddService(typeof(IMDDServiceFactoryInternal), "Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory");
      standardServices.AddService(typeof(IIecplObjectNotificationService), "Siemens.Simatic.PlcLanguages.BlockLogic.IecplObjectNotificationService");
      standardServices.AddService(typeof(IIECPLSystemfolderService), "PlcLanguages.Blocklogic.SystemfolderService");

      standardServices.AddService(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.IIECPLCompareManager), "Siemens.Simatic.PlcLanguages.BlockLogic.BlockCompare.IECPLCompareManager");

      standardServices.AddService(typeof(IIdentManagerProgramXRef), "PlcLanguages.IdentManager.ProgramXRefService");
      standardServices.AddService(typeof(IIdentManagerFactory), "PlcLanguages.BlockLogic.IdentManager");
      standardServices.AddService(typeof(IBlockCompilerExtractionInterface), "BlockLogic.BlockLogicExtraction");
      standardServices.AddService(typeof(IParseConstants), "BlockLogic.BlockLogicExtraction");

      standardServices.AddService(typeof(ITargetInfoCache), "Siemens.Simatic.PlcLanguages.BlockLogic.TargetInfoCache");

      standardServices.AddService(typeof(IBlockInterfaceCompileSupport), "BlockInterface.Factory");

      standardServices.AddService(typeof(ISplTypeSystem), "Siemens.Simatic.Lang.Types.DOL.TypeSystem.SplTypeSystem");

      // Falls back to NullSplOnlineService when no online adapter dlc loads, so callers never get
      // null for this type. The adapter itself may still return null.
      standardServices.AddService(typeof(ISplOnlineService),
        new DelayCreateService(
          delegate (ServiceContainer container, System.Type serviceType) {
            System.IServiceProvider serviceProvider = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).TryLoadDlc<System.IServiceProvider>(container.WorkingContext, "Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider");
            if (serviceProvider != null) {
              return serviceProvider.GetService(typeof(ISplOnlineService));
            }
            return new NullSplOnlineService();
          }));

      standardServices.AddService(typeof(IMakeInternal), "SPL.Make");

      standardServices.AddService(typeof(INotificationServiceIecplObjects), "Siemens.Simatic.PlcLanguages.BlockLogic.IecplObjectNotificationService");

      standardServices.AddService(typeof(IStructureNotificationProvider), "Iepcl.BlockInterface.StructureNotificationForwarder");

      standardServices.AddService(typeof(ISCLInitService), "Siemens.Simatic.PlcLanguages.BrivobexPLL.BRIVOBEXInitService");

      standardServices.AddService(typeof(ISplSwUnitServiceFactory), "Siemens.Simatic.Lang.ProgUnit.BusinessLogicFactories.ServiceFactory");
      standardServices.AddService(typeof(IOfflineOnlineStatusAccessor), "Simatic.PlcLanguages.Online.OfflineOnlineStatusBLFactory");
      standardServices.AddService(typeof(ISplTagService), "Siemens.Simatic.PlcLanguages.SplTagService");

      // The chain ends here. Unknown types resolve to null instead of recursing into another
      // standard container.
      standardServices.ParentServiceProvider = new NullServiceProvider();
      InsertContainer(context, standardServices);

      // keep the dictionary small. Remove entries which become obsolete.
      context.WorkingContextClosingEvent += delegate(object sender, System.EventArgs e)
      {
        RemoveContainer((IWorkingContext)sender);
      };
      return standardServices;
    }

    private static void InsertContainer(IWorkingContext workingContext, ServiceContainer container)
    {
      // Copy-on-write. Writers build a new list under the lock and publish it by reference
      // assignment, so readers in GetStandardServices never see a list while it is being modified.
      lock (s_StandardServicesSyncObject)
      {
        var newList = new List<KeyValuePair<IWorkingContext, ServiceContainer>>(s_StandardServices.Count + 1);
        newList.AddRange(s_StandardServices);
        int index = 0;
        // Placement controls lookup order. ExecutionVelraRa contexts go to the front,
        // DesignerView view contexts go to index 1 (or 0 if the list is empty), and all others go
        // to the end.
        switch (workingContext.WorkingContextEnvironment)
        {
          case WorkingContextEnvironment.DesignerView:
            if (workingContext.IsViewContext)
            {
              index = System.Math.Min(1, newList.Count); // Between ViewContext and TiaProject
            }
            break;
          case WorkingContextEnvironment.ExecutionVelraRa:
            break;
          default:
            index = newList.Count;
            break;
        }
        newList.Insert(index, Misc.MakePair(workingContext, container));

        PublishChangedList(newList);
      }
    }

    private static void RemoveContainer(IWorkingContext workingContext)
    {
      lock (s_StandardServicesSyncObject)
      {
        for (int i = 0; i < s_StandardServices.Count; i++)
        {
          if (workingContext == s_StandardServices[i].Key)
          {
            // The copy is removed from and published, because the current list may be under
            // enumeration by readers.
            var newList = new List<KeyValuePair<IWorkingContext, ServiceContainer>>(s_StandardServices);
            newList.RemoveAt(i);

            PublishChangedList(newList);
            return;
          }
        }
      }
    }

    static private void PublishChangedList(List<KeyValuePair<IWorkingContext, ServiceContainer>> newList)
    {
      s_StandardServices = newList;
    }

    /// <summary>
    /// Get the standard services that are independant of one specific view.
    /// </summary>
    public static TServiceType GetStandardService<TServiceType>(IWorkingContext context)
    {
      return (TServiceType)GetStandardService(context, typeof(TServiceType));
    }

    /// <summary>
    /// Gets a service for the given service type.
    /// </summary>
    /// <param name="serviceType">The type of the service to get.</param>
    /// <returns>Returns the requested service.</returns>
    public static object GetStandardService(IWorkingContext context, System.Type serviceType)
    {
      return GetStandardServices(context).GetService(serviceType);
    }

    /// <summary>
    /// End of the provider chain, answering null for every type.
    /// </summary>
    sealed class NullServiceProvider : System.IServiceProvider
    {
      public object GetService(System.Type serviceType)
      {
        return null;
      }

    }
    #endregion
  }
}
