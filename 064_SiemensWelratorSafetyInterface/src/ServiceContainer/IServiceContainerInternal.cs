using System;
using Siemens.Welrator.Safety.Interface.ServiceContainer.Storages;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer
{
  /// <summary>
  /// Internal registration and storage access of the service container.
  /// </summary>
  internal interface IServiceContainerInternal
  {
    /// <summary>
    /// Registers a service with the given storage behavior.
    /// </summary>
    /// <typeparam name="TI">Registered Interface</typeparam>
    /// <param name="serviceId">ID of the service.</param>
    /// <param name="dlcStorageBehavior">The behavior of the storage</param>
    IDlcRegistrationOptions Register<TI>(string serviceId, IDlcStorageBehavior dlcStorageBehavior);

    /// <summary>
    /// Returns the storage registered for TI or creates it.
    /// </summary>
    /// <typeparam name="T">Type of the storage</typeparam>
    /// <typeparam name="TI">Registered Interface</typeparam>
    /// <param name="creation">Creates the storage with the storage factory</param>
    /// <param name="checkType">Checks an existing storage</param>
    T GetOrCreateStorage<T, TI>(Func<IStorageFactory, T> creation, Action<T> checkType) where T : IStorage;
  }
}
