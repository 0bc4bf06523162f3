using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Configuration
{
    /// <summary>
    /// Tells which interfaces can be, or are, I-devices and which I-devices a controller interface has.
    /// </summary>
    public interface IIDeviceConfigurationChecker
    {
        bool IsIDeviceCapable(ICoreObject interfaceSubmodule);

        IList<ICoreObject> FilterIDeviceCapableIntefaces(IList<ICoreObject> interfaceSubmodules);

        bool IsIODeviceOperatingMode(ICoreObject interfaceSubmodule);

        bool IsIOControllerOperatingMode(ICoreObject interfaceSubmodule);

        IList<ICoreObject> GetAssignedIDeviceInterfaceSubmodules(ICoreObject controllerInterfaceSubmodule);

        bool IsPDevEnabled(ICoreObject interfaceSubmodule);
    }
}
