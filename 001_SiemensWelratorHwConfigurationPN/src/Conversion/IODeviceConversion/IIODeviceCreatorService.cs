/*
 * Declares creating an IO device, either on its own or from a first IO device, and a test whether
 * the given connectors need an extra IO device connector.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion
{
    internal interface IIODeviceCreatorService
    {
        ICoreObject CreateIODevice();
        ICoreObject CreateIODevice(ICoreObject firstIoDevice);

        bool IsAdditionalIoDeviceConnectorNeeded(ICollection<ICoreObject> ioDeviceConnectors);
    }
}
