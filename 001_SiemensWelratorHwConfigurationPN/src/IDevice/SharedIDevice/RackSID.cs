using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// A wrapper class around rack.
    /// </summary>
    internal class RackSID : DeviceItemSID, IRackSID
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="RackSID"/>.
        /// </summary>
        /// <param name="coreOrConfig">The core or config object</param>
        public RackSID(CoreOrConfigObject coreOrConfig) :
            base(coreOrConfig)
        {
        }
    }
}
