using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the PLC Mastersystem item.
    /// </summary>
    internal interface IMastersystemSID : IDomainObjectSID
    {
        /// <summary>
        /// The PLC device item that the master interface of this mastersystem is assigned to.
        /// </summary>
        IIoControllerSID Master { get; }

        /// <summary>
        /// Gets list of IO-Device modules.
        /// </summary>
        IEnumerable<IIoDeviceConnectorSID> IODevices { get; }

        /// <summary>
        /// The PN IO L-Address manager for this mastersystem.
        /// </summary>
        ILAddressManagerSID LAddressManager { get; }
    }
}
