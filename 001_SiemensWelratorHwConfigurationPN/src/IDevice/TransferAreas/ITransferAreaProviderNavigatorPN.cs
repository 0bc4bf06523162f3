using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>Finds the virtual devices of an I-device interface and the transfer areas they hold.</summary>
    internal interface ITransferAreaProviderNavigatorPN
    {
        /// <summary>The local and the remote virtual device of the interface; either may be null.</summary>
        void GetLocalVirtualDevices(ICoreObject interfaceSubmodule, out ICoreObject localDevice, out ICoreObject remoteDevice);

        IEnumerable<ICoreObject> GetTransferAreasOfVirtualDevice(ICoreObject virtualDevice);

        /// <summary>The GSD submodules of the interface's device that have addresses, or null.</summary>
        IEnumerable<ICoreObject> GetAllGSDSubmodulesWithAddresses(ICoreObject interfaceSubmodule);
    }
}
