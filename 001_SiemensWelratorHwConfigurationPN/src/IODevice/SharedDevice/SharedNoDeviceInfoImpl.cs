/*
 * Null-object impl that the factory returns whenever no device can be found; it reports no
 * capability, no shared membership, no interface or device and no cache elements.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal class SharedNoDeviceInfoImpl : ISharedDeviceInfoImpl
    {
        public bool IsPisdCapable => false;
        public bool IsPisidCapable => false;
        public bool IsPisidCapableDrive => false;
        public bool IsIntegratedShareableDevice => false;
        /// <summary>
        /// Reports one AR rather than zero, so SharedDeviceInfo.PnIoNumberOfAr is 1 for items
        /// without a device.
        /// </summary>
        public uint PnIoNumberOfAr => 1;
        public IInterfaceSubmoduleSID InterfaceSubmodule => null;
        public bool BelongsToSameDevice(IDomainObjectSID item) => false;
        public bool IsLocalVirtualObject(IDomainObjectSID item) => false;
        public bool IsNonSharedItemWhichMustFollowPDevAssignment(IDomainObjectSID item) => false;
        public ICoreObject DeviceObject => null;

        public IEnumerable<ICoreObject> GetElementsForSharedAccessInfoCache()
        {
            return Enumerable.Empty<ICoreObject>();
        }
    }
}
