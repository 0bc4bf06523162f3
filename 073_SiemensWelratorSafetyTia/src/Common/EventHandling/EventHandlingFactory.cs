/*
 * Builds the event-handling services for failsafe objects. The constructor loads every extension
 * that implements IFailsafeStartupChangeListener once, keeps them in a list, and sets up a table
 * of changed-object instantiation services that holds one entry, for core objects.
 * RegisterServices binds the interfaces this factory resolves to their DLCs. GetEventSourcePlugins
 * and GetPlcSpecificFailsafeEventSourcePlugins create fresh event sources on every enumeration.
 * The built-in sources take their changed-object service from the same table that
 * GetChangedObjectInstantiationService reads.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
  /// <summary>
  /// Implementation of factory responsible for everything related to Failsafe events.
  /// </summary>
  [Export(typeof(Siemens.Welrator.Safety.Tia.Common.EventHandling.IEventHandlingFactory))]
  internal class EventHandlingFactory : AbstractFactory, IEventHandlingFactory
  {
    #region Constructors

    public EventHandlingFactory(IServiceContainer serviceContainer) : base(serviceContainer)
    {
      // load all failsafe consumer extensions

      var dlcLoadFilter = new DlcLoadFilter()
      {
        InterfaceIds = new string[] { typeof(IFailsafeStartupChangeListener).FullName }
      };
      // The DLC load is filtered by the interface's full type name. OfType then drops any loaded
      // object that does not implement the interface, and ToList fixes the result, so later calls
      // get the same list without loading again.
      m_IFailsafeStartupChangeListenerExtensions = DlcManager.Load(dlcLoadFilter).OfType<IFailsafeStartupChangeListener>().ToList();

      // Only ChangedObjectType.CoreObject has an entry, so asking
      // GetChangedObjectInstantiationService for any other type throws.
      m_ChangedObjectInstantiationServices = new Dictionary<ChangedObjectType, IChangedObjectInstantiationService>
      {
        {ChangedObjectType.CoreObject, new CoreObjectChangedObjectInstantiationService(Resolve<ICoreContext>())}
      };
    }

    #endregion Constructors

    #region Methods (service registration and resolution)

    protected override void RegisterServices()
    {
      // detail level 2

      Register<ICoreContext>(Dlcs.CoreContext);
      Register<IClassifier>(Dlcs.FailsafeClassifierService);
      // Unlike the other registrations, this one is marked as allowed to be absent.
      Register<IFEngine>(Dlcs.FEngineDlc).AllowServiceNotPresent();
      Register<IFailsafeEventManager>(Dlcs.FailsafeEventManager);
      Register<ILibraryVersionService>(Dlcs.LibraryVersionService);
      Register<INamedValueTypesServiceFactory>(Dlcs.NamedValueTypesServiceFactory);
    }

    #endregion Methods (service registration and resolution)

    #region Methods (implementing IEventHandlingFactory interface)

    public IFailsafeEventManager GetFailsafeEventManager()
    {
      return Resolve<IFailsafeEventManager>();
    }

    public IFailsafeCpuListenerManager CreateFailsafeCpuListenerManager()
    {
      // Each call builds a new manager from freshly resolved services and passes this factory
      // itself as the last argument.
      return new FailsafeCpuListenerManager(Resolve<IClassifier>(), Resolve<ICoreContext>(), Resolve<IFailsafeObjectFactory>(), Resolve<IFEngine>(), this);
    }

    public IEnumerable<IFailsafeStartupChangeListener> GetAllFailsafeStartupChangeListeners()
    {
      return m_IFailsafeStartupChangeListenerExtensions;
    }

    /// <summary>
    /// As an iterator, this runs anew on each enumeration. Plugins resolved from the container are
    /// yielded first, then three newly created built-in sources, so enumerating twice creates two
    /// separate sets of built-in sources.
    /// </summary>
    public IEnumerable<IFailsafeEventSourcePlugin> GetEventSourcePlugins()
    {
      // From all other plugins
      foreach (IFailsafeEventSourcePlugin pluginEventSource in ResolveMultiple<IFailsafeEventSourcePlugin>())
      {
        yield return pluginEventSource;
      }

      // This source and the hardware source below both get the same core-object instantiation
      // service instance from the table.
      yield return new FailsafeNotificationEventSource(Resolve<ICoreContext>(), GetChangedObjectInstantiationService(ChangedObjectType.CoreObject));
      yield return new FailsafeLibraryVersionStorageChangedEventSource(Resolve<ILibraryVersionService>());
      yield return new FailsafeHardwareChangedExternalEventSource(ServiceContainer.WorkingContext, GetChangedObjectInstantiationService(ChangedObjectType.CoreObject));
    }

    public IEnumerable<IFailsafePlcSpecificEventSourcePlugin> GetPlcSpecificFailsafeEventSourcePlugins(ICoreObject controllerTarget)
    {
      // Yields exactly one source per call, bound to the given controller.
      yield return new FailsafeNvtEventSource(Resolve<INamedValueTypesServiceFactory>(), controllerTarget);
    }

    public IChangedObjectInstantiationService GetChangedObjectInstantiationService(ChangedObjectType changedObjectType)
    {
      if (m_ChangedObjectInstantiationServices.TryGetValue(changedObjectType, out var instantiationService))
      {
        return instantiationService;
      }

      // Reached for every type without a table entry, for example any value other than CoreObject.
      throw new System.InvalidOperationException(
        $"No {nameof(IChangedObjectInstantiationService)} found for objecttype {changedObjectType}");
    }


    #endregion Methods (implementing IEventHandlingFactory interface)

    #region Members

    private readonly IEnumerable<IFailsafeStartupChangeListener> m_IFailsafeStartupChangeListenerExtensions;
    private Dictionary<ChangedObjectType, IChangedObjectInstantiationService> m_ChangedObjectInstantiationServices;

    #endregion Members
  }
}
