/*
 * Answers shared-device questions for a headmodule that acts as an IO device. It reports only
 * shared IO-device capability and never i-device capability. It stores the headmodule's capability
 * flag, its chosen interface submodule and its device in fields on first read.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal class SharedIODeviceInfoImpl : ISharedDeviceInfoImpl
    {
        private readonly IHeadmoduleSID m_Headmodule;

        /// <summary>
        /// Null until IsPisdCapable is first read, so the headmodule is asked only once.
        /// </summary>
        private bool? m_IsPisdCapable;
        private IInterfaceSubmoduleSID m_InterfaceSubmodule;
        private IDeviceSID m_DeviceSID;

        public SharedIODeviceInfoImpl(IHeadmoduleSID headmodule)
        {
            m_Headmodule = headmodule ?? throw new ArgumentNullException(nameof(headmodule));
        }

        public SharedIODeviceInfoImpl(IHeadmoduleSID headmodule, IInterfaceSubmoduleSID pnInterface)
        {
            m_Headmodule = headmodule ?? throw new ArgumentNullException(nameof(headmodule));
            m_InterfaceSubmodule = pnInterface;
        }

        public bool IsPisdCapable => m_IsPisdCapable ?? (m_IsPisdCapable = m_Headmodule.IsPisdCapable).Value;

        public bool IsPisidCapable => false;

        public bool IsPisidCapableDrive => false;
        public bool IsIntegratedShareableDevice => IsPisdCapable;
        /// <summary>
        /// Needs a resolved interface submodule and reads PnIoNumberOfAR with 0U passed as the
        /// default.
        /// </summary>
        public uint PnIoNumberOfAr => InterfaceSubmodule.ConfigObject.GetAttribute("PnIoNumberOfAR", 0U).Value;

        /// <summary>
        /// Prefers the first interface flagged IsPnInterfaceSubmodule, else the first interface of
        /// any kind; a null result is not kept, so the next read searches again.
        /// </summary>
        public IInterfaceSubmoduleSID InterfaceSubmodule => m_InterfaceSubmodule ??= m_Headmodule.InterfaceSubmodules.FirstOrDefault(a => a.IsPnInterfaceSubmodule) ?? m_Headmodule.InterfaceSubmodules.FirstOrDefault();

        public bool BelongsToSameDevice(IDomainObjectSID item)
        {
            // Equal when both device Ids match, and also when neither side has a device.
            return Device?.CoreObject.Id == item.Device?.CoreObject.Id;
        }

        public bool IsLocalVirtualObject(IDomainObjectSID item) => false;
        public bool IsNonSharedItemWhichMustFollowPDevAssignment(IDomainObjectSID item) => false;

        public ICoreObject DeviceObject => m_Headmodule.CoreObject;

        public IEnumerable<ICoreObject> GetElementsForSharedAccessInfoCache()
        {
            // Reads the field rather than the property, so linked items are added only if an
            // interface was passed to the constructor or resolved by an earlier property read, and
            // only if that interface is not shared-i-device capable; the headmodule is yielded
            // last in every case.
            if (m_InterfaceSubmodule != null && !m_InterfaceSubmodule.IsSharedIDeviceCapable)
            {
                foreach (var p in IntegratedSharedIAndIoDeviceService.GetLinkedObjects(m_Headmodule.CoreObject, Model.DeviceItemBaseData.LogicallyDependentItems))
                {
                    yield return p;
                }
            }

            yield return m_Headmodule.CoreObject;
        }

        private IDeviceSID Device => m_DeviceSID ??= m_Headmodule.Device;
    }
}
