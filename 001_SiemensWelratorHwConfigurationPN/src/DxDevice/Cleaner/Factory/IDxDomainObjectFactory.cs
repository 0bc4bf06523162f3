using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.Factory
{
    /// <summary>
    /// Wraps raw core objects into the domain objects that the cleaner works on, one factory method
    /// for each level of the hierarchy.
    /// </summary>
    internal interface IDxDomainObjectFactory
    {
        /// <summary>
        /// Creates the interface submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        IDxInterfaceSubmoduleDomainObject CreateInterfaceSubmodule(ICoreObject interfaceSubmodule);

        /// <summary>
        /// Creates the direct data exchange.
        /// </summary>
        /// <param name="directDataExchange">The direct data exchange.</param>
        IDirectDataExchangeDomainObject CreateDirectDataExchange(ICoreObject directDataExchange);

        /// <summary>
        /// Creates the virtual device.
        /// </summary>
        /// <param name="virtualDevice">The virtual device.</param>
        IDxVirtualDeviceDomainObject CreateVirtualDevice(ICoreObject virtualDevice);

        /// <summary>
        /// Creates the virtual module.
        /// </summary>
        /// <param name="virtualModule">The virtual module.</param>
        IDxVirtualModuleDomainObject CreateVirtualModule(ICoreObject virtualModule);

        /// <summary>
        /// Creates the virtual submodule.
        /// </summary>
        /// <param name="virtualSubmodule">The virtual submodule.</param>
        IDxVirtualSubmoduleDomainObject CreateVirtualSubmodule(ICoreObject virtualSubmodule);
    }
}
