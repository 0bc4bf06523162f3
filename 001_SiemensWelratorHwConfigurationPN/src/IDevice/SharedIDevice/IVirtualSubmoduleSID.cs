using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Virtual submodule that can have an opposite submodule on the other side and a partner.
    /// </summary>
    internal interface IVirtualSubmoduleSID : ISubmoduleSID
    {
        /// <summary>
        /// Gets the parent.
        /// </summary>
        IVirtualModuleSID Parent { get; }

        /// <summary>
        /// Gets the virtual slave.
        /// </summary>
        IVirtualSlaveSID VirtualSlave { get; }

        /// <summary>
        /// Connector this virtual submodule is assigned to.
        /// </summary>
        IIoDeviceConnectorSID AssignedIoDeviceConnector { get; }

        /// <summary>
        /// If part of an virtual slave belonging to an shared IDevice
        /// </summary>
        bool BelongsToSharedIDevice { get; }

        /// <summary>
        /// Shared access state of this submodule.
        /// </summary>
        SharedAccessResult SharedAccess { get; }

        /// <summary>
        /// Gets the opposite virtual submodule. If this virtual submodule belongs to a virtual slave of an IO controller then this function returns the corresponding virtual 
        /// submodule of the virtual slave of an host IO device and vice versa.
        /// </summary>
        /// <value>
        /// The opposite submodule.
        /// </value>
        IVirtualSubmoduleSID OppositeSubmodule { get; }

        /// <summary>
        /// Gets the partner submodule of this virtual submodule if exists.
        /// </summary>
        IVirtualSubmoduleSID Partner { get; }
    }
}
