/*
 * Gathers the transfer areas of the local or remote virtual device for the submodule model. Device
 * lookup and the missing-side check come from TransferAreaCollectorBase, and the result is sorted
 * by each area's own position number only, with no grouping by parent.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    internal class SubslotTransferAreaCollector : TransferAreaCollectorBase, ITransferAreaCollector
    {
        public SubslotTransferAreaCollector(ITransferAreaProviderNavigatorPN transferAreaProviderNavigatorPN)
            : base(transferAreaProviderNavigatorPN)
        {
        }

        /// <summary>
        /// Null is returned when the interface submodule is null or the device for the requested
        /// side is missing.
        /// </summary>
        public IList<ICoreObject> Collect(ICoreObject interfaceSubmodule, bool remote)
        {
            if (interfaceSubmodule == null)
            {
                return null;
            }

            ICoreObject locDevice, remoteDevice;
            if (!CheckVirtualDevices(interfaceSubmodule, remote, out locDevice, out remoteDevice))
            {
                return null;
            }

            // Only the area's own position is used, so areas whose position numbers are equal keep
            // the order in which the navigator returned them.
            IList<ICoreObject> results = TransferAreaProviderNavigatorPN.GetTransferAreasOfVirtualDevice(remote ? remoteDevice : locDevice).OrderBy(x => x.GetPositionNumber()).ToList();
            return results;
        }
    }
}
