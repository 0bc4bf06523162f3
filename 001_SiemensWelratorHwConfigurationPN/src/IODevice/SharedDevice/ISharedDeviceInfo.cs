/*
 * Describes a device's sharing capabilities at three levels that repeat several members: the
 * public view, a lower-level implementation view, and an internal view that extends the public
 * one. Shared I-device items are passed as IDomainObjectSID, connectors as IIoDeviceConnectorSID,
 * and AR counts as unsigned integers.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// What a device offers for sharing: whether it is an integrated shareable device, an
    /// integrated shared IO device or I-device (also as drive), and the access information of its
    /// submodules.
    /// </summary>
    internal interface ISharedDeviceInfo
    {
        bool IsIntegratedShareableDevice { get; }

        bool IsIntegratedSharedIODeviceCapable { get; }

        bool IsIntegratedSharedIDeviceCapable { get; }

        bool IsIntegratedSharedIDeviceCapableDrive { get; }

        /// <summary>
        /// Builds access info for one submodule; the internal view adds an overload that takes a
        /// domain object instead.
        /// </summary>
        ISharedAccessInfo CreateSharedAccessInfo(ICoreObject submoduleWithinDevice);
    }

    /// <summary>
    /// A lower-level source with PISD and PISID capability flags, the AR count and the device
    /// object. It also tests whether a domain item belongs to the same device, is local virtual, or
    /// must follow the PDev assignment.
    /// </summary>
    internal interface ISharedDeviceInfoImpl
    {
        bool IsPisdCapable { get; }
        bool IsPisidCapable { get; }
        bool IsPisidCapableDrive { get; }
        bool IsIntegratedShareableDevice { get; }
        uint PnIoNumberOfAr { get; }
        Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IInterfaceSubmoduleSID InterfaceSubmodule { get; }
        bool BelongsToSameDevice(Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IDomainObjectSID item);
        bool IsLocalVirtualObject(Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IDomainObjectSID item);
        bool IsNonSharedItemWhichMustFollowPDevAssignment(Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IDomainObjectSID item);

        ICoreObject DeviceObject { get; }

        IEnumerable<ICoreObject> GetElementsForSharedAccessInfoCache();
    }
    internal interface ISharedDeviceInfoInternal : ISharedDeviceInfo
    {
        /// <summary>
        /// Exposes the per-item cache of belongs-to and assignment answers.
        /// </summary>
        ISharedAccessCompileCache CompileCache { get; }
        ICoreObject DeviceObject { get; }
        IEnumerable<ICoreObject> GetElementsForSharedAccessInfoCache();
        ISharedAccessInfo CreateSharedAccessInfo(Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IDomainObjectSID submoduleWithinDevice);
        /// <summary>
        /// The default connector and the connectors already assigned, both in the shared I-device
        /// connector type.
        /// </summary>
        Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IIoDeviceConnectorSID DefaultIODeviceConnector { get; }
        IEnumerable<Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IIoDeviceConnectorSID> AssignedIODeviceConnectors { get; }
        /// <summary>
        /// Three separate AR counts, for the use case, external and plain; because they are
        /// unsigned, they are never negative.
        /// </summary>
        uint PnIoNumberOfARBasedOnUseCase { get; }
        uint PnIoNumberOfARExternal { get; }
        uint PnIoNumberOfAr { get; }


        Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IInterfaceSubmoduleSID InterfaceSubmodule { get; }
        bool IsLocalVirtualObject(Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IDomainObjectSID item);
        bool IsNonSharedItemWhichMustFollowPDevAssignment(Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.IDomainObjectSID item);
    }
}
