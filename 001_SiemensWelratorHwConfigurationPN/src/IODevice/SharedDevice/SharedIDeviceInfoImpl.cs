/*
 * Answers shared-device questions for an interface submodule that acts as an i-device. It never
 * reports shared IO-device capability, so IsIntegratedShareableDevice is false as well. Its
 * i-device capability is the local or remote capability of the interface, and its device identity
 * comes from the interface's Device.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal class SharedIDeviceInfoImpl
        : ISharedDeviceInfoImpl
    {
        /// <summary>
        /// With the flag set, an interface that is not shared-i-device capable is rejected with
        /// ArgumentException; a null interface throws regardless of the flag.
        /// </summary>
        public SharedIDeviceInfoImpl(IInterfaceSubmoduleSID ifs, bool mustBeIntegratedSharedIdeviceCapable = false)
        {
            InterfaceSubmodule = ifs ?? throw new ArgumentNullException(nameof(ifs));
            if (mustBeIntegratedSharedIdeviceCapable && !ifs.IsSharedIDeviceCapable)
            {
                throw new ArgumentException("Must be shareable i-device!");
            }
        }

        public bool IsPisdCapable => false;
        public bool IsPisidCapable => IsLocalSharedIDeviceCapable() || IsRemoteSharedIDeviceCapable();
        public bool IsPisidCapableDrive => InterfaceSubmodule.IsIntegratedSharedIDeviceCapableDrive();
        public bool IsIntegratedShareableDevice => IsPisdCapable;
        /// <summary>
        /// A missing attribute gives 0 here, while the empty impl reports 1.
        /// </summary>
        public uint PnIoNumberOfAr => InterfaceSubmodule.ConfigObject.GetAttributeOrDefault("PnIoNumberOfAR", 0U);
        public IInterfaceSubmoduleSID InterfaceSubmodule { get; }

        /// <summary>
        /// Compares the core object Ids of both devices; when neither side has a device, null
        /// equals null and the result is true, and item itself must not be null.
        /// </summary>
        public bool BelongsToSameDevice(IDomainObjectSID item)
        {
            var deviceSid = InterfaceSubmodule.Device;
            return deviceSid?.CoreObject.Id == item.Device?.CoreObject.Id;
        }

        public bool IsLocalVirtualObject(IDomainObjectSID item)
        {
            // True if any predecessor over virtual object links is a local virtual slave, or if
            // the item itself is a topology virtual partner.
            return item.CollectPredecessors(VirtualObjectLinkSID.LinkType).OfType<ILocalVirtualSlaveSID>().Any() || item is ITopologyVirtualPartnerSID;
        }

        public bool IsNonSharedItemWhichMustFollowPDevAssignment(IDomainObjectSID item)
        {
            // Only address managers with at least one owner of the motor encoder class qualify.
            return item is IAddressManagerSID addressManager && addressManager.AddressManagerOwners.Any(owner => owner.CoreObject.ClassId == ModuleClassIdentifiers.MotorEncoder);
        }

        public ICoreObject DeviceObject => InterfaceSubmodule.Device?.CoreObject;

        /// <summary>
        /// A lazy iterator that runs again on each enumeration: linked logically dependent items
        /// come first when the interface is i-device capable, and the interface submodule is always
        /// yielded last.
        /// </summary>
        public IEnumerable<ICoreObject> GetElementsForSharedAccessInfoCache()
        {
            if (IsPisidCapable)
            {
                var lvsMslaves = IntegratedSharedIAndIoDeviceService.GetLinkedObjects(InterfaceSubmodule.CoreObject, Model.SubmoduleBaseData.LogicallyDependentItems);
                foreach (var lvsMslave in lvsMslaves)
                {
                    yield return lvsMslave;
                }
            }

            yield return InterfaceSubmodule.CoreObject;
        }

        public bool IsLocalSharedIDeviceCapable()
        {
            return InterfaceSubmodule.IsLocalIfsSharedIDevice();
        }

        public bool IsRemoteSharedIDeviceCapable()
        {
            return InterfaceSubmodule.IsIntegratedRemoteSharedIDeviceCapable();
        }
    }
}
