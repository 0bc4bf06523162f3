/*
 * Extends the shared I-device L-address navigation. It first looks among the capable IO-device
 * connectors of the start item's interface submodule for a virtual address manager linked to a
 * central master system. Only if it finds none does it fall back to the base navigation.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class SharedIDeviceLAddressCentralMastersystemBasedNavigation : SharedIDeviceLAddressNavigation
    {
        protected override ILAddressManagerVirtualSID NavigateNoScope(IDomainObjectSID startItem, INavigationStrategy strategy)
        {

            // A manager tied to a central master system takes priority over whatever the base
            // navigation would pick.
            ILAddressManagerVirtualSID candidate = FindAddressManagerBasedOnCentralMastersystem(startItem, strategy);
            if (candidate != null)
            {
                return candidate;
            }
            return base.NavigateNoScope(startItem, strategy);
        }


        /// <summary>
        /// Returns null when the strategy finds no interface submodule. Otherwise it returns the
        /// first qualifying manager, in connector order and then in each connector's manager order.
        /// </summary>
        private static ILAddressManagerVirtualSID FindAddressManagerBasedOnCentralMastersystem(IDomainObjectSID startItem, INavigationStrategy strategy)
        {
            IInterfaceSubmoduleSID ifs = strategy.FindInterfaceSubmodule(startItem);
            if (ifs == null)
            {
                return null;
            }

            var addressManagers = ifs.CapableIoDeviceConnectors
                                             .SelectMany(s => s.OwnedLAddressManagers.OfType<ILAddressManagerVirtualSID>());
            return addressManagers.FirstOrDefault(a => a.CentralMastersystem != null);
        }
    }
}
