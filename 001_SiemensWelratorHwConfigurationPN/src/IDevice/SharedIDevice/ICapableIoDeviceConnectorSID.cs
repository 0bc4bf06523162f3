/*
 * Adds the assigned local virtual submodules to an IO device connector, and interface submodules
 * expose connectors of this kind through CapableIoDeviceConnectors.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal interface ICapableIoDeviceConnectorSID: IIoDeviceConnectorSID
    {
        /// <summary>
        /// Gets the assigned local virtual submodules.
        /// </summary>
        IEnumerable<IVirtualSubmoduleSID> AssignedVirtualSubmodules { get; }
    }
}
