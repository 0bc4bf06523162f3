using System;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
  /// <summary>
  /// Service provides stored in the ServiceContainer.
  /// </summary>
  internal interface IStorage : IDisposable
  {
    /// <summary>
    /// provide the resolved object managed by the storage
    /// </summary>
    /// <returns></returns>
    object GetResolvedObject();


    /// <summary>
    /// Create a clone service container to the container that shall use it
    /// </summary>
    /// <param name="serviceContainer">the serviceContainer that shall be the owner of the deep copy of the clone</param>
    /// <returns></returns>
    IStorage CloneStorage(IServiceContainer serviceContainer, IStorageFactory storageFactory);
  }
}
