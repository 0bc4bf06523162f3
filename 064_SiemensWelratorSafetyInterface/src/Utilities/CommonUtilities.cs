using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.ServiceContainer.Storages;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Helpers the DLCs of the safety parts share.
    /// </summary>
    internal static class CommonUtilities
    {
        /// <summary>
        /// The service container of a DLC, for the working context it is attached to.
        /// </summary>
        public static IServiceContainer CreateServiceContainer(IWorkingContext workingContext)
            => new ServiceContainerImp(new StorageFactory(), workingContext);
    }
}
