using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Sender and receiver are exclusive: the flag is set once, and the receiver state is its
    /// negation.
    /// </summary>
    internal class CCDXVirtualSlaveSID : VirtualSlaveSID, ICCDXVirtualSlaveSID
    {
        public CCDXVirtualSlaveSID(CoreOrConfigObject coreOrConfig, bool isSender) : base(coreOrConfig)
        {
            IsSender = isSender;
        }

        public bool IsSender { get; }

        public bool IsReceiver => !IsSender;


        /// <summary>
        /// Gets a value indicating whether this DomainObject is contained within a shared IO/I device assembly.
        /// </summary>
        public sealed override bool BelongsToSharedIDevice => false;
    }
}
