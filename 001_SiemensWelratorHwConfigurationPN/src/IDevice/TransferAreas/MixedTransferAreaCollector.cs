/*
 * Gathers the transfer areas of the local or remote virtual device for the mixed model.
 * TransferAreaCollectorBase finds the devices and rejects requests whose requested side is
 * missing. The navigator's areas are then sorted by the parent's position number and then by the
 * area's own position.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.IntItf.Enums;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    internal class MixedTransferAreaCollector : TransferAreaCollectorBase, ITransferAreaCollector
    {
        public MixedTransferAreaCollector(ITransferAreaProviderNavigatorPN transferAreaProviderNavigatorPN)
            : base(transferAreaProviderNavigatorPN)
        {
        }

        /// <summary>
        /// Returns null instead of an empty list when the interface submodule or the requested
        /// virtual device is missing.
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

            // Sorting by parent first keeps areas of the same parent together; ThenBy orders areas
            // inside each parent by their own position.
            IList<ICoreObject> results = TransferAreaProviderNavigatorPN.GetTransferAreasOfVirtualDevice(remote ? remoteDevice : locDevice).OrderBy(x => x.GetParent().GetPositionNumber()).ThenBy(x => x.GetPositionNumber()).ToList();
            return results;
        }
    }
}
