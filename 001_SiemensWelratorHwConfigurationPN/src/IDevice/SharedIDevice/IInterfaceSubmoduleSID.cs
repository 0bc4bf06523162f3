using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the Physical interface associated with a BusModule.
    /// </summary>
    internal interface IInterfaceSubmoduleSID : ISubmoduleSID
    {
        /// <summary>
        /// Gets a value indicating whether this instance is capable of I-Device functionality.
        /// </summary>
        bool CanHostIDevice { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has a I-Device operating mode.
        /// </summary>
        bool IsHostingIDevice { get; }

        /// <summary>
        /// Gets a value indicating whether this instance  is capable of shared I-Device functionality.
        /// </summary>
        bool IsSharedIDeviceCapable { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has a shared I-Device operating mode.
        /// </summary>
        bool IsHostingSharedIDevice { get; }

        /// <summary>
        /// The virtual slaves inside this interface submodule
        /// </summary>
        IEnumerable<IVirtualSlaveSID> VirtualSlaves { get; }

        /// <summary>
        /// Returns the local virtual slave inside the interface submodule.
        /// </summary>
        ILocalVirtualSlaveSID LocalSlave { get; }

        /// <summary>
        /// Returns the remote virtual slave inside the interface submodule.
        /// </summary>
        IRemoteVirtualSlaveSID RemoteSlave { get; }
        
        /// <summary>
        /// Returns the list of mastersystems where this interface submodule has been assigned.
        /// </summary>
        IEnumerable<IIoDeviceConnectorSID> IoDeviceConnectors { get; }

        /// <summary>
        /// Returns the list of mastersystems where this sharedIo capable interface submodule has been assigned.
        /// </summary>
        IEnumerable<ICapableIoDeviceConnectorSID> CapableIoDeviceConnectors { get; }

        /// <summary>
        /// Returns the io-controller where this interface submodule has been assigned.
        /// </summary>
        IIoDeviceConnectorSID DefaultIoDeviceConnector { get; }

        /// <summary>
        /// True when at least one capable connector has an assignment.
        /// </summary>
        bool IsAnyCapableConnectorAssigned { get; }

        /// <summary>
        /// Returns the ports inside the interface submodule.
        /// </summary>
        IEnumerable<IPortSID> Ports { get; }

        /// <summary>
        /// Writable, so the decentral parametrization choice is set through this object.
        /// </summary>
        bool IsPDevParametrizationDecentral { get; set; }

        /// <summary>
        /// Used to retrieve max ar number for this device
        /// </summary>
        AttributeValue<uint> PnIoMaxNumberOfAr { get; }

        /// <summary>
        /// True when this interface submodule is a PN interface.
        /// </summary>
        bool IsPnInterfaceSubmodule { get; }
    }
}
