namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.UpgradePisdCapableDevice;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

    /// <summary>The project-integrated shared device service as a DLC: whether a device item is assigned to a PLC.</summary>
    public interface IProjectIntegratedSharedDeviceService
    {
        /// <summary>Whether the device item is assigned to the PLC (the compile scope).</summary>
        bool IsAssignedToPlc(ICoreObject deviceItem, ICoreObject plc);
    }

    /// <summary>
    /// The project-integrated shared device (PISD): an IO device whose head module's device is integrated shared
    /// capable, assigned through several IO device connectors to IO controllers of the project. The service answers
    /// through the shared device information of <see cref="IntegratedSharedIAndIoDeviceService"/>.
    /// </summary>
    [Siemens.Automation.Basics.DlcServiceId("Siemens.Welrator.HwConfiguration.PNFunctions.Common.ProjectIntegratedSharedDeviceService")]
    internal class ProjectIntegratedSharedDeviceService : DlcBase, IProjectIntegratedSharedDeviceService, IPisdServiceInternal
    {
        public bool IsAssignedToPlc(ICoreObject deviceItem, ICoreObject plc)
        {
            return IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(deviceItem, plc);
        }

        public ISharedAccessInfo GetSharedAccessInfo(ICoreObject deviceItem)
        {
            return IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(deviceItem);
        }

        IList<ICoreObject> IPisdServiceInternal.GetAssignedConnectors(IConfigObject deviceItem)
        {
            return GetAssignedConnectors(deviceItem);
        }

        bool IPisdServiceInternal.BelongsToPisdCapableIoDevice(ICoreObject deviceItem)
        {
            return BelongsToPisdCapableIoDevice(deviceItem);
        }

        bool IPisdServiceInternal.IsValidPisdConfiguration(ICoreObject sharedDevice, IEnumerable<ICoreObject> controllers)
        {
            return IsPisdUseCase(sharedDevice) && controllers != null && controllers.All(plc => IsAssignedToPlc(sharedDevice, plc));
        }

        /// <summary>Whether the item belongs to an IO device that is integrated shared capable.</summary>
        public static bool BelongsToPisdCapableIoDevice(ICoreObject deviceItem)
        {
            return deviceItem != null && IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(deviceItem).IsIntegratedSharedIODeviceCapable;
        }

        public static bool BelongsToPisdCapableIoDevice(IConfigBase deviceItem)
        {
            return deviceItem != null && BelongsToPisdCapableIoDevice(deviceItem.CoreObject);
        }

        /// <summary>Whether the shared device of the project applies to the item: it belongs to an integrated shared capable IO device.</summary>
        public static bool IsPisdUseCase(ICoreObject deviceItem)
        {
            return BelongsToPisdCapableIoDevice(deviceItem);
        }

        public static bool IsPisdUseCase(IConfigBase deviceItem)
        {
            return BelongsToPisdCapableIoDevice(deviceItem);
        }

        /// <summary>The head module of the item's device, or null.</summary>
        public static ICoreObject FindHeadModule(ICoreObject deviceItem)
        {
            return NavigationUtilities.GetHeadmodule(deviceItem);
        }

        /// <summary>The IO device connectors the item is assigned to; empty when none is.</summary>
        public static IList<ICoreObject> GetAssignedConnectors(ICoreObject deviceItem)
        {
            return deviceItem == null ? new List<ICoreObject>() : IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(deviceItem);
        }

        public static IList<ICoreObject> GetAssignedConnectors(IConfigBase deviceItem)
        {
            return GetAssignedConnectors(deviceItem?.CoreObject);
        }

        /// <summary>The default IO device connector of the interface when it is assigned to an IO system, else null.</summary>
        public static ICoreObject GetAssignedDefaultConnector(ICoreObject interfaceSubmodule)
        {
            return interfaceSubmodule == null ? null : IntegratedSharedIAndIoDeviceService.GetAssignedDefaultConnector(interfaceSubmodule);
        }

        public static ICoreObject GetAssignedDefaultConnector(IConfigBase interfaceSubmodule)
        {
            return GetAssignedDefaultConnector(interfaceSubmodule?.CoreObject);
        }

        /// <summary>
        /// After an import or migration: an item of an integrated shared capable IO device that is assigned inside the
        /// project but reaches no IO device connector (e.g. a submodule copied from a device that is not shared) is
        /// assigned to the default connector of its device's interface, where that one is assigned.
        /// </summary>
        public static void FixSharedAccessDuringImportOrMigration(IConfigBase deviceItem)
        {
            ICoreObject item = deviceItem?.CoreObject;
            if (item == null || item.IsDeleted || !BelongsToPisdCapableIoDevice(item))
            {
                return;
            }
            if (!IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(item).IsUnknownAssignment(false))
            {
                return;
            }
            ICoreObject interfaceSubmodule = NavigationUtilities.GetInterfaceSubmodule(deviceItem)?.CoreObject;
            ICoreObject connector = GetAssignedDefaultConnector(interfaceSubmodule);
            if (connector != null && !connector.IsEsObjectOnly())
            {
                item.AddLink(DeviceItemBaseData.DeviceItemToAssignedArTwo, connector);
            }
        }
    }
}
