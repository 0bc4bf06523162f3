/*
 * Navigation helpers for DX consistency checks: resolve a virtual submodule to its device, get a
 * device name, list an interface submodule's local virtual devices, then their transfer areas.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck
{
    internal interface ICCDXHelper
    {
        string GetName(ICoreObject device);

        ICoreObject GetDeviceFrom(ICoreObject virtualSubmodule);

        /// <summary>
        /// Returns an IList, so callers can count or index the devices.
        /// </summary>
        IList<ICoreObject> GetDDXLocalVirtualDevices(ICoreObject interfaceSubmodule);

        IEnumerable<ICoreObject> GetTransferAreasOfVirtualDevice(ICoreObject virtualDevice); 
    }
}
