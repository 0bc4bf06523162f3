using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the device item.
    /// </summary>
    internal interface IDeviceSID : IDomainObjectSID
    {
        /// <summary>
        /// The PN IO l-address managers associated with this device.
        /// </summary>
        IEnumerable<ILAddressManagerSID> LAddressManagers { get; }

        /// <summary>
        /// List of PLCdevice items of this device.
        /// </summary>
        IEnumerable<IDeviceItemSID> LogicalElements { get; }

        /// <summary>
        /// Gets the PLCs.
        /// </summary>
        IEnumerable<IControllerTargetSID> Plcs { get; }
        
        /// <summary>
        /// List of Bus submodules.
        /// </summary>
        IEnumerable<IHeadmoduleSID> Headmodules { get; }
    
        /// <summary>
        /// The first Bus submodule assigned to this slot.
        /// </summary>
        IHeadmoduleSID Headmodule { get; }

        /// <summary>
        /// Gets the interface submodules.
        /// </summary>
        IEnumerable<IInterfaceSubmoduleSID> InterfaceSubmodules
        {
            // Interface submodules of this device.
            get;
        }

        /// <summary>
        /// Gets the mastersystems.
        /// </summary>
        IEnumerable<IMastersystemSID> Mastersystems
        {
            // Master systems of this device.
            get;
        }

        /// <summary>
        /// Gets the modules.
        /// </summary>
        IEnumerable<IModuleSID> Modules
        {
            // Modules of this device.
            get;
        }

        /// <summary>
        /// Gets the racks.
        /// </summary>
        IEnumerable<IRackSID> Racks
        {
            // Racks of this device.
            get;
        }
    }
}
