using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>
    /// Collects the transfer areas of a virtual device whose model has one transfer area per slot,
    /// ordered by the slot position.
    /// </summary>
    internal class SlotTransferAreaCollector : TransferAreaCollectorBase, ITransferAreaCollector
    {
        public SlotTransferAreaCollector(ITransferAreaProviderNavigatorPN transferAreaProviderNavigatorPN)
            : base(transferAreaProviderNavigatorPN)
        {
        }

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

            return TransferAreaProviderNavigatorPN.GetTransferAreasOfVirtualDevice(remote ? remoteDevice : locDevice).OrderBy(x => x.GetPositionNumber()).ToList();
        }
    }
}
