using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the TNLAddressManager device item.
    /// </summary>
    internal interface ILAddressManagerSID : IDomainObjectSID
    {
        /// <summary>
        /// Gets the type of this PN IO L-Address manager, either Central or Distributed.
        /// </summary>
        AddressManagerTypes AddressManagerType { get; }

        /// <summary>
        /// The master system to which the L-Address manager is assigned to.
        /// </summary>
        IMastersystemSID CentralMastersystem { get; }

        /// <summary>
        /// List of all device items using PN Logical addresses of this PLC device.
        /// </summary>
        IEnumerable<IDeviceItemSID> RegisteredDeviceItems { get; }

        /// <summary>
        /// The owners who use this address manager for calc logical address for a given address.
        /// </summary>
        IEnumerable<IDomainObjectSID> AddressManagerOwners {get;}
    }
}
