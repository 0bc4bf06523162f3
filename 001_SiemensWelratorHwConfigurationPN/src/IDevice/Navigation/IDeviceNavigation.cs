using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation
{
    /// <summary>
    /// Walks between interface, head module, controller, connectors and virtual objects of the hardware model
    /// (through <see cref="NavigationUtilities"/> and the model's relations). Every step gives null (or an
    /// empty collection) where the model holds nothing to walk to.
    /// </summary>
    internal class IDeviceNavigation : IIDeviceNavigation
    {
        public ICoreObject GetHeadOfInterface(ICoreObject interfaceSubmodule)
        {
            return NavigationUtilities.GetHeadmodule(interfaceSubmodule);
        }

        public ICoreObject GetControllerIntefaceOfDeviceInterface(ICoreObject deviceInterfaceSubmodule)
        {
            return NavigationUtilities.GetControllerOfDevice(deviceInterfaceSubmodule);
        }

        public ICoreObjectCollection GetIODeviceConnectorsOfControllerInterface(ICoreObject controllerInterface)
        {
            return NavigationUtilities.GetIoDevicesOfIoController(controllerInterface);
        }

        public ICoreObject GetInterfaceSubmoduleOfConnector(ICoreObject ioDeviceConnector)
        {
            return Up(ioDeviceConnector?.GetParent(), DeviceItemType.IsInterfaceSubmodule);
        }

        public ICoreObject GetInterfaceOfVirtualSubmodule(ICoreObject virtualSubmodule)
        {
            return Up(virtualSubmodule?.GetParent(), DeviceItemType.IsInterfaceSubmodule);
        }

        public ICoreObject GetVirtualDevice(ICoreObject virtualSubmodule)
        {
            return Up(virtualSubmodule, DeviceItemType.IsVirtualSlave);
        }

        public ICoreObject GetOppositeVirtualSubmodule(ICoreObject transferArea)
        {
            if (transferArea == null)
            {
                return null;
            }
            using (ICoreObjectCollection partners = transferArea.GetLinkedObjects(ConfigDeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.None))
            {
                return partners.Cast<ICoreObject>().FirstOrDefault(partner => !Equals(partner, transferArea));
            }
        }

        /// <summary>The object itself or the first object above it in the aggregation tree that matches; null when none does.</summary>
        private static ICoreObject Up(ICoreObject start, System.Func<ICoreObject, bool> matches)
        {
            for (ICoreObject current = start; current != null; current = current.GetParent())
            {
                if (matches(current))
                {
                    return current;
                }
            }
            return null;
        }
    }
}
