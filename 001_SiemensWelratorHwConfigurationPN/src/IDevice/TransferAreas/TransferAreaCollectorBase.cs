/*
 * Holds the navigator shared by the subslot and mixed collectors and checks that the virtual
 * device for the requested side exists. A collector calls CheckVirtualDevices first and uses the
 * device it returns only when the check passes.
 */
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    internal class TransferAreaCollectorBase
    {
        protected ITransferAreaProviderNavigatorPN TransferAreaProviderNavigatorPN { get; private set; }

        protected TransferAreaCollectorBase(ITransferAreaProviderNavigatorPN transferAreaProviderNavigatorPN)
        {
            TransferAreaProviderNavigatorPN = transferAreaProviderNavigatorPN ?? throw new System.ArgumentNullException("transferAreaProviderNavigatorPN");
        }

        /// <summary>
        /// Both devices are always returned through the out parameters, but only the one for the
        /// requested side decides the result: with remote false and a null local device it returns
        /// false, whatever the remote device is.
        /// </summary>
        protected bool CheckVirtualDevices(ICoreObject interfaceSubmodule, bool remote, out ICoreObject locDevice, out ICoreObject remoteDevice)
        {
            TransferAreaProviderNavigatorPN.GetLocalVirtualDevices(interfaceSubmodule, out locDevice, out remoteDevice);
            return !(locDevice == null && !remote || remoteDevice == null && remote);
        }
    }
}
