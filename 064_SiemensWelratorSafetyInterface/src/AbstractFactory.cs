namespace Siemens.Welrator.Safety.Interface
{
  using System;
  using System.Collections.Generic;
  using Siemens.Automation.Basics;
  using Siemens.Automation.ObjectFrame;
  using InternalQuality.Annotations;
  using ServiceContainer;

  /// <summary>
  /// Abstract base class for a factory.
  /// Note: Take only one single constructor parameter of type IServiceContainer.
  /// </summary>
  [UsedImplicitly]
  public abstract class AbstractFactory
  {
    /// <summary>
    /// Registers services.
    /// </summary>
    protected abstract void RegisterServices();

    /// <summary>
    /// ServiceContainer
    /// </summary>
    protected IServiceContainer ServiceContainer
    {
      get;
    }

    /// <summary>
    /// Initializes a new instance of the AbstractFactory class.
    /// </summary>
    /// <param name="serviceContainer">The service container.</param>
    /// <exception cref="ArgumentNullException">serviceContainer is null.</exception>
    protected AbstractFactory(IServiceContainer serviceContainer)
    {
      // A null container is rejected before RegisterServices runs, so overrides can always rely on
      // ServiceContainer being set.
      if (serviceContainer == null)
      {
        throw new ArgumentNullException("serviceContainer");
      }

      ServiceContainer = serviceContainer;
      // This virtual call runs from the base constructor, before any constructor body of the
      // derived class. Overrides must not depend on fields the derived constructor initializes.
      RegisterServices();
    }

    /// <summary>
    /// Gets the DLC manager.
    /// </summary>
    protected IDlcManager DlcManager
    {
      // This reads the working context through the container on every access. It is null-unsafe if
      // the container was built without a context.
      get { return ServiceContainer.WorkingContext.DlcManager; }
    }

    /// <summary>
    /// Registers a service.
    /// Services will be use in the FIRST registered DLC-Container.
    /// </summary>
    /// <typeparam name="TI">A service type.</typeparam>
    /// <param name="serviceId">The service id.</param>
    /// <returns>A fluent interface to register options of a dependency.</returns>
    protected IDlcRegistrationOptions Register<TI>(string serviceId)
    {
      return ServiceContainer.Register<TI>(serviceId);
    }

    /// <summary>
    /// Resolves all services, that are registered with the given service type.
    /// Services will be use in the FIRST registered DLC-Container.
    /// </summary>
    /// <typeparam name="TI">The service type.</typeparam>
    /// <returns>The registered services.</returns>
    protected IEnumerable<TI> ResolveMultiple<TI>() where TI : class
    {
      return ServiceContainer.ResolveMultiple<TI>();
    }

    /// <summary>
    /// Resolves all services, that are registered with the given service type.
    /// </summary>
    /// <typeparam name="TI">The service type.</typeparam>
    /// <param name="workingContext">The working context, from where to resolve the services, which were registered with.</param>
    /// <returns>The registered services.</returns>
    protected IEnumerable<TI> ResolveMultiple<TI>(IWorkingContext workingContext) where TI : class
    {
      return ServiceContainer.ResolveMultiple<TI>(workingContext);
    }

    /// <summary>
    /// Resolves a service, that was registered with the given service type.
    /// </summary>
    /// <typeparam name="TI">The service type.</typeparam>
    /// <param name="coreObject">The core object, to resolve from.</param>
    /// <returns>The registered service.</returns>
    protected IEnumerable<TI> ResolveMultiple<TI>(ICoreObject coreObject) where TI : class
    {
      return ServiceContainer.ResolveMultiple<TI>(coreObject);
    }

    /// <summary>
    /// Resolves a service, which was registered with the given service type.
    /// Services will be use in the FIRST registered DLC-Container.
    /// </summary>
    /// <typeparam name="TI">The service type.</typeparam>
    /// <returns>The registered service.</returns>
    protected TI Resolve<TI>() where TI : class
    {
      return ServiceContainer.Resolve<TI>();
    }

    /// <summary>
    /// Resolves a service, that was registered with the given service type.
    /// </summary>
    /// <typeparam name="TI">The service type.</typeparam>
    /// <param name="coreObject">The core object, to resolve from.</param>
    /// <returns>The registered service.</returns>
    protected TI Resolve<TI>(ICoreObject coreObject) where TI : class
    {
      return ServiceContainer.Resolve<TI>(coreObject);
    }

    /// <summary>
    /// Registers a service.
    /// Services will be use in the FIRST registered DLC-Container.
    /// </summary>
    /// <typeparam name="TI">An interface service type.</typeparam>
    /// <typeparam name="TF">A factory service type.</typeparam>
    protected void Register<TI, TF>()
        where TI : class
        where TF : AbstractFactory, TI
    {
      // TF must itself derive from AbstractFactory, so registering it means its constructor, and
      // thus its RegisterServices, runs with a service container.
      ServiceContainer.Register<TI, TF>();
    }
  }
}
