/*
 * Marks a virtual slave as local by its type alone, so callers can cast to ILocalVirtualSlaveSID.
 */
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class LocalVirtualSlaveSID : VirtualSlaveSID, ILocalVirtualSlaveSID
    {
        public LocalVirtualSlaveSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
        }
    }
}
