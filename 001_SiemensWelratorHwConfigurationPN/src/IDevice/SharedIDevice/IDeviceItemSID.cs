using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the PLC device item.
    /// </summary>
    internal interface IDeviceItemSID : IDomainObjectSID
    {
        /// <summary>
        /// Kind of this device item.
        /// </summary>
        DeviceItemType DeviceItemType { get; }

        /// <summary>
        /// The PN IO l-address managers associated with this device item.
        /// </summary>
        IEnumerable<ILAddressManagerSID> LAddressManagers { get; }
        
        /// <summary>
        /// The PN IO l-address managers owned only by this device item.
        /// </summary>
        IEnumerable<ILAddressManagerSID> OwnedLAddressManagers { get; }

        /// <summary>
        /// The PLC device item.
        /// </summary>
        IControllerTargetSID ControllerTarget { get; }

        /// <summary>
        /// List of Headmodules.
        /// </summary>
        IEnumerable<IHeadmoduleSID> Headmodules { get; }

        /// <summary>
        /// The Headmodule of the device item.
        /// </summary>
        IHeadmoduleSID Headmodule { get; }

        /// <summary>
        /// The container of the device item.
        /// </summary>
        IDomainObjectSID Container { get; }

        /// <summary>
        /// The elements of this device item, e.g. device has only one container and no elements.
        /// </summary>
        IEnumerable<IDeviceItemSID> Elements { get; }

        /// <summary>
        /// Whether this device item is at a parking place.
        /// </summary>
        bool IsAtParkingPlace { get; }
    }
}
