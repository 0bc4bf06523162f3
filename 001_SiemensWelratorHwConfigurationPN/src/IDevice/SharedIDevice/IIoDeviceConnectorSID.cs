namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the IO device connector device item.
    /// </summary>
    internal interface IIoDeviceConnectorSID : IDeviceItemSID
    {
        /// <summary>
        /// Gets a value indicating whether this connector is shared capable.
        /// </summary>
        bool IsSharedCapable { get; }

        /// <summary>
        /// Gets the mastersystem of this connector.
        /// </summary>
        IMastersystemSID Mastersystem { get; }

        /// <summary>
        /// Whether this connector exists only as this kind of object.
        /// </summary>
        bool IsEsObjectOnly { get; }

        /// <summary>
        /// Gets the name of the target.
        /// </summary>
        string TargetName { get; }

        /// <summary>
        /// Gets the interface submodule this connector belongs to.
        /// </summary>
        new IInterfaceSubmoduleSID Parent { get; }
    }
}
