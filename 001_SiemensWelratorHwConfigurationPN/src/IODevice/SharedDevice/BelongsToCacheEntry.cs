/*
 * Holds four flags, cached per device item, that say which kinds of integrated shared-capable or
 * shareable device the item belongs to.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal struct BelongsToCacheEntry
    {
        public bool BelongsToIntegratedSharedCapableIoDevice { get; set; }
        public bool BelongsToIntegratedSharedCapableIDeviceInterface { get; set; }
        public bool BelongsToIntegratedSharedCapableIDeviceDrive { get; set; }
        public bool BelongsToIntegratedShareableDevice { get; set; }
    }
}
