/*
 * Marks a virtual slave as remote by its type alone, so callers can cast to
 * IRemoteVirtualSlaveSID.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class RemoteVirtualSlaveSID : VirtualSlaveSID, IRemoteVirtualSlaveSID
    {
        /// <summary>
        /// Public, while the base constructor is protected.
        /// </summary>
        public RemoteVirtualSlaveSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
        }
    }
}
