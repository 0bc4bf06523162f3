/*
 * Bundles the core objects of one connection side: its access point, its virtual module, a single
 * diagnostic transfer area and a modifiable list of further transfer areas.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Container
{
    internal interface IPnDxDeviceItems
    {
        ICoreObject DxDeviceAccessPoint { get; }

        ICoreObject DxVirtualModule { get; }

        ICoreObject DiagnosticTransferArea { get; }

        IList<ICoreObject> TransferAreas { get; }
    }
}
