namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    using Basics.Utilities;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Model;

    /// <summary>
    /// A wrapper class around node.
    /// </summary>
    internal class NodeSID : DomainObjectSID, INodeSID
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="NodeSID"/>.
        /// </summary>
        /// <param name="coreOrConfig">The core or config object</param>
        public NodeSID(CoreOrConfigObject coreOrConfig) :
            base(coreOrConfig)
        {
        }

        /// <summary>
        /// Gets the device item.
        /// </summary>
        /// <value>The device item.</value>
        public IDeviceItemSID DeviceItem
        {
            // Null when the node is not linked to a device item.
            get { return GetLinkedObject<IDeviceItemSID>(NodeData.DeviceItem); }
        }
    }
}
