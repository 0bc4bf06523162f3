namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the NodeItem device item.
    /// </summary>
    internal interface INodeSID : IDomainObjectSID
    {
        /// <summary>
        /// The device item of this node.
        /// </summary>
        IDeviceItemSID DeviceItem { get; }
    }
}
