using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>Collects the transfer areas of an I-device interface, on the local or the remote (controller) side; null when there are none to collect.</summary>
    internal interface ITransferAreaCollector
    {
        IList<ICoreObject> Collect(ICoreObject interfaceSubmodule, bool remote);
    }
}
