using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
    /// <summary>
    /// Keeps the device interface's DCP read-only flag in line with the default settings of the
    /// controllers that manage it. Every change is guarded by the interface's
    /// DCPSynchronizeSettings flag.
    /// </summary>
    internal static class IDeviceDCPSynchronizer
    {
        /// <summary>
        /// The sync between the controllers is disabled as soon as one of the controllers is disconnecting (SW-88727).
        /// </summary>
        public static void UpdateSynchronizationWhenAControllerIsDisconnected(ICoreObject ioDeviceConnector)
        {
            // Interface is always the connector of the IO DEVICE, otherwise we had to consider input/output too
            var ioDeviceInterface = ioDeviceConnector.GetParent();

            if (!IntegratedSharedIAndIoDeviceService.IsIntegratedSharedDeviceCapable(ioDeviceInterface))
                return;

            // Each of the three guards below leaves the setting untouched. The flag is only
            // cleared when the device is shared-capable, synchronization is enabled and read-only
            // is currently on.
            if (!IsSynchronizationEnabled(ioDeviceInterface))
                return;

            if (!IsDCPReadOnlyActive(ioDeviceInterface))
                return;

            // If any remaining assigned controller still defaults to read-only, the device keeps
            // read-only, so one controller asking for it is enough to preserve it.
            foreach (var connectorController in IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(ioDeviceInterface))
            {
                bool dcpReadonlyDefaultFromController = NavigationUtilities.GetControllerInterfaceOfIODevice(connectorController).GetConfigObject().AttributeAccess
                    .GetAnyAttribute<bool>("DCPEnableReadOnlyDefaultSetting", new AttributeAccessCode(), false);

                if (dcpReadonlyDefaultFromController)
                    return;
            }

            SetDCPReadOnlySetting(ioDeviceInterface, false);
        }

        public static void SynchronizeDCPReadonlySettingToIDevice(ICoreObject deviceInterface)
        {
            // guard: synchronize setting only allowed if synchronization is enabled
            if (!IsSynchronizationEnabled(deviceInterface))
                return;

            // The first controller interface that defaults to read-only wins and ends the search.
            // Controllers without an interface submodule are skipped.
            foreach (var ioDevice in NavigationUtilities.GetIODevices(deviceInterface))
            {
                ICoreObject interfaceSubmodule = NavigationUtilities.GetControllerInterfaceOfIODevice(ioDevice);
                if (interfaceSubmodule != null)
                {
                    var attributeAccess = interfaceSubmodule.GetConfigObject().AttributeAccess;
                    var code = new AttributeAccessCode();
                    // A controller lacking the attribute counts as read-only here (fallback true).
                    // In the disconnect path the fallback is false.
                    var dcpReadonlyDefaultFromController = attributeAccess.GetAnyAttribute<bool>("DCPEnableReadOnlyDefaultSetting", code, true);
                    if (dcpReadonlyDefaultFromController)
                    {
                        SetDCPReadOnlySetting(deviceInterface, dcpReadonlyDefaultFromController);
                        return;
                    }
                }
            }

            // No managing IO-Controller found -> no sync
            SetDCPReadOnlySetting(deviceInterface, false);
        }

        public static void SynchronizeDCPReadOnlySettingToIDevice(ICoreObject deviceInterface, bool dcpReadonlyFromController)
        {
            // guard: synchronize setting only allowed if enabled for the current controller
            if (!IsSynchronizationEnabled(deviceInterface))
                return;

            // sync to all IODevices assigned to the interface (for pristine) is not required as controller should not allow change the setting (see guard)
            // for shared IO-Devices in combination with key-switch the controller must not overwrite the DCP readonly setting, because 
            // different controller are allowed to have different setting.
            if (dcpReadonlyFromController)
            {
                SetDCPReadOnlySetting(deviceInterface, dcpReadonlyFromController);
                return;
            }

            // A false value from one controller may not clear the flag on a shared-capable device.
            // It is re-evaluated against all of its controllers instead.
            if (IntegratedSharedIAndIoDeviceService.IsIntegratedSharedDeviceCapable(deviceInterface))
            {
                SynchronizeDCPReadonlySettingToIDevice(deviceInterface);
            }
            else
            {
                SetDCPReadOnlySetting(deviceInterface, false);
            }
        }

        public static void SetDCPReadOnlySetting(ICoreObject deviceInterface, bool value)
        {
            // The expando route is tried first. The config object attribute is written only when
            // that access does not return Ok.
            if (CoreAttributeAccess.SetAttribute(deviceInterface, "DCPEnableReadOnly", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", value) != CoreAttributeAccess.AccessCode.Ok)
            {
                deviceInterface.GetConfigObject().AttributeAccess.SetAnyAttribute("DCPEnableReadOnly", value);
            }
        }

        private static bool IsDCPReadOnlyActive(ICoreObject deviceInterface)
        {
            if (CoreAttributeAccess.GetAttribute<object>(deviceInterface, "DCPEnableReadOnly", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out var value) != CoreAttributeAccess.AccessCode.Ok)
            {
                // If the expando read fails, a missing attribute counts as active (fallback true).
                // That lets the disconnect path go on to clear it.
                value = deviceInterface.GetConfigObject().AttributeAccess
                    .GetAnyAttribute<bool>("DCPEnableReadOnly", new AttributeAccessCode(), true);
            }

            return (bool)value;
        }

        /// <summary>
        /// Indicates if the interface submodule has the DCP synchronization attribute.
        /// </summary>
        public static bool IsSynchronizationSupported(IConfigBase interfaceSubmodule)
        {
            var code = new AttributeAccessCode();
            // The value read is ignored, because only the access code tells whether the attribute
            // exists. A stored false still reports supported.
            interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("DCPSynchronizeSettings", code, false);

            return code.IsOkay;
        }

        private static bool IsSynchronizationEnabled(ICoreObject ioDeviceInterfaceSubmodule)
        {
            var result = CoreAttributeAccess.GetAttribute<object>(ioDeviceInterfaceSubmodule, "DCPSynchronizeSettings", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out var value);
            // A failed read means disabled. The cast assumes the stored value is a bool whenever
            // the access succeeds.
            return result.Equals(CoreAttributeAccess.AccessCode.Ok) && (bool)value;
        }
    }
}
