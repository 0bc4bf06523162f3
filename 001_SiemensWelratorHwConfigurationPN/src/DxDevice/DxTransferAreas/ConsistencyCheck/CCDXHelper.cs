/*
 * Routes the model lookups of the direct data exchange consistency check to the shared navigation
 * and attribute utilities, behind an interface that can be replaced. A single shared instance is
 * handed out through Instance.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck
{
    /// <summary>
    /// The lookups of the direct data exchange consistency check, answered by the navigation of the model.
    /// </summary>
    internal class CCDXHelper : ICCDXHelper
    {
        private static ICCDXHelper s_Instance;

        /// <summary>
        /// The instance is made on first access and reused after that.
        /// </summary>
        public static ICCDXHelper Instance => s_Instance ?? (s_Instance = new CCDXHelper());

        public string GetName(ICoreObject device)
        {
            return AttributeUtilities.GetName(device);
        }

        public ICoreObject GetDeviceFrom(ICoreObject virtualSubmodule)
        {
            // A null submodule gives null instead of throwing.
            return virtualSubmodule?.GetDeviceFromDeviceItem();
        }

        public IList<ICoreObject> GetDDXLocalVirtualDevices(ICoreObject interfaceSubmodule)
        {
            // The result is whatever the navigation utility returns for the interface submodule.
            return NavigationUtilities.GetDDXLocalVirtualDevices(interfaceSubmodule);
        }

        public IEnumerable<ICoreObject> GetTransferAreasOfVirtualDevice(ICoreObject virtualDevice)
        {
            return NavigationUtilities.GetTransferAreasOfVirtualDevices(virtualDevice);
        }
    }
}
