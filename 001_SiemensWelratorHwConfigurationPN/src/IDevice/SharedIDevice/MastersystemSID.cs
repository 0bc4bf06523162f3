using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements <see cref="IMastersystemSID" />
    /// </summary>
    internal class MastersystemSID : DomainObjectSID, IMastersystemSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MastersystemSID" /> class
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        public MastersystemSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
        }

        /// <summary>
        /// Returns all related IO devices
        /// </summary>
        public IEnumerable<IIoDeviceConnectorSID> IODevices
        {
            // The IO devices are the headmodule links of the mastersystem, kept only where they
            // wrap to IO device connectors.
            get { return GetLinkedObjects<IIoDeviceConnectorSID>(MastersystemData.HeadModules); }
        }

        /// <summary>
        /// Returns the related IO controller
        /// </summary>
        public IIoControllerSID Master
        {
            // Null when the linked master does not wrap to an IO controller.
            get { return GetLinkedObject<IIoControllerSID>(MastersystemData.Master); }
        }

        /// <summary>
        /// Returns the related L-address manager
        /// </summary>
        public ILAddressManagerSID LAddressManager
        {
            // Only the first linked address manager is returned.
            get { return GetLinkedObject<ILAddressManagerSID>(MastersystemData.AddressManager); }
        }
    }
}
