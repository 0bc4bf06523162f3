namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>Tells whether a device is shared: some of its modules are not assigned to this project's controller.</summary>
    internal interface IHasNotAssignedModuleProvider
    {
        bool IsSharedDevice(IConfigBase interfaceSubmodule, IHwcnBasicsFacade facade);
    }
}
