/*
 * Holds the device items of one side of a connection: device access point, virtual module,
 * diagnostic transfer area and the ordinary transfer areas. The constructor rejects a null
 * argument with ArgumentNullException. The list is stored as the reference passed in, so later
 * changes by the caller show through TransferAreas.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Container
{
    internal class PnDxDeviceItems : IPnDxDeviceItems
    {
        public PnDxDeviceItems(ICoreObject dxDeviceAccessPoint, ICoreObject dxVirtualModule, ICoreObject diagTransferArea, IList<ICoreObject> transferAreas)
        {
            DxDeviceAccessPoint = dxDeviceAccessPoint ?? throw new ArgumentNullException(nameof(dxDeviceAccessPoint));
            DxVirtualModule = dxVirtualModule ?? throw new ArgumentNullException(nameof(dxVirtualModule));
            DiagnosticTransferArea = diagTransferArea ?? throw new ArgumentNullException(nameof(diagTransferArea));
            TransferAreas = transferAreas ?? throw new ArgumentNullException(nameof(transferAreas));
        }

        public ICoreObject DxDeviceAccessPoint { get; }

        public ICoreObject DxVirtualModule { get; }

        public ICoreObject DiagnosticTransferArea { get; }

        public IList<ICoreObject> TransferAreas { get; }
    }
}
