using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// A wrapper around IO-Controller
    /// </summary>
    internal class IoControllerSID : DeviceItemSID, IIoControllerSID
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="IoControllerSID"/>.
        /// </summary>
        /// <param name="coreOrConfig">The core or config object</param>
        public IoControllerSID(CoreOrConfigObject coreOrConfig) :
            base(coreOrConfig)
        {
        }

        /// <summary>
        /// Gets the mastersystem the device item is associated with.
        /// </summary>
        /// <value>The mastersystem object.</value>
        public IMastersystemSID Mastersystem
        {
            // Null when no master system link exists.
            get { return GetLinkedObject<IMastersystemSID>(DeviceItemBaseData.MasterToMastersystem); }
        }
    }
}
