using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
  /// <summary>
  /// Internal factory for the storages the service container keeps per registered service.
  /// </summary>
  internal interface IStorageFactory
  {
    /// <summary>
    /// Create a Dlc storage.
    /// </summary>
    /// <param name="workingContext">The working context.</param>
    /// <param name="serviceId">ID of the service.</param>
    /// <returns>IDlcStorage instance.</returns>
    IDlcStorage CreateDlcStorage(IWorkingContext workingContext, string serviceId, IDlcStorageBehavior dlcStorageBehavior);

    /// <summary>
    /// Create a Factory storage, which provides a new object for every call to its creation function.
    /// </summary>
    /// <param name="factoryType">Type of Factory</param>
    /// <returns>IFactoryStorage instance.</returns>
    IFactoryStorage CreateFactoryStorage(IServiceContainer serviceContainer, Type factoryType);

    /// <summary>
    /// Create a storage to contain a service's storage behavior
    /// </summary>
    /// <param name="allowServiceNotPresent">True if the service to be optional</param>
    /// <returns></returns>
    IDlcStorageBehavior CreateDlcStorageBehavior(bool allowServiceNotPresent);


    /// <summary>
    /// Create a storage for multiple services, as is needed to provide all plugins providing e.g. a platform interface
    /// </summary>
    /// <param name="workingContext">the working context of the object storing the services</param>
    /// <param name="dlcType">The Type of the service to be multiplied</param>
    /// <returns>the multiple storage instance</returns>
    IMultipleDlcStorage CreateMultipleDlcStorage(IWorkingContext workingContext, Type dlcType);
  }
}
