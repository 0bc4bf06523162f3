using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Prioritized startup (fast startup) of IO devices: a device interface has it on with "PnIoDeviceFSUPriority"; an
    /// IO controller's interface starts at most "PnIoFastStartupMaxCount" such devices of its IO system.
    /// </summary>
    public static class FastStartupUtility
    {
        private const string c_Priority = "PnIoDeviceFSUPriority";
        private const string c_MaxCount = "PnIoFastStartupMaxCount";

        private static bool IsOn(IConfigBase deviceInterfaceSubmodule)
        {
            return deviceInterfaceSubmodule != null && deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute(c_Priority, new AttributeAccessCode(), false);
        }

        private static uint MaxCount(IConfigBase controllerInterfaceSubmodule)
        {
            return controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(c_MaxCount, new AttributeAccessCode(), uint.MaxValue);
        }

        private static int CountOn(IConfigBase controllerInterfaceSubmodule)
        {
            return NavigationUtilities.GetDevicesOfController(controllerInterfaceSubmodule)?.Count(IsOn) ?? 0;
        }

        /// <summary>
        /// Switches prioritized startup of the device interface; switching it on is refused when its IO controller
        /// already starts its maximum of such devices. Returns uint.MaxValue when done, else that maximum.
        /// </summary>
        public static uint SetFastStartUp(IConfigBase deviceInterfaceSubmodule, bool on)
        {
            if (deviceInterfaceSubmodule == null)
            {
                return uint.MaxValue;
            }
            IConfigObject controllerInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(deviceInterfaceSubmodule);
            if (on && !IsOn(deviceInterfaceSubmodule) && controllerInterface != null)
            {
                uint max = MaxCount(controllerInterface);
                if (max != uint.MaxValue && CountOn(controllerInterface) >= max)
                {
                    return max;
                }
            }
            deviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute(c_Priority, on);
            return uint.MaxValue;
        }

        /// <summary>How many devices with prioritized startup the IO controller's interface has beyond its maximum (0 when within).</summary>
        public static int FastStartupMaxCountExceeded(ITypedModelObjectPNInterface controllerInterface)
        {
            IConfigObject configObject = controllerInterface?.ConfigObject;
            if (configObject == null)
            {
                return 0;
            }
            uint max = MaxCount(configObject);
            int count = CountOn(configObject);
            return max == uint.MaxValue || count <= max ? 0 : count - (int)max;
        }

        /// <summary>Switches prioritized startup off at the interface of the (shared) device item; true when it was on.</summary>
        public static bool DeactivateFastStartUp(IConfigBase deviceItem, IHwcnBasicsFacade facade)
        {
            IConfigBase deviceInterface = deviceItem == null ? null
                : DeviceItemType.IsInterfaceSubmodule(deviceItem) ? deviceItem : (IConfigBase)NavigationUtilities.GetInterfaceSubmodule(NavigationUtilities.GetModule(deviceItem) ?? deviceItem);
            if (!IsOn(deviceInterface))
            {
                return false;
            }
            SetFastStartUp(deviceInterface, false);
            return true;
        }

        /// <summary>Logs an error at the device interface when prioritized startup is on and its IO controller starts more such devices than it may.</summary>
        public static void CheckConsistencyFastStartup(ICheckConsistencyMethodData checkData, string feedbackServiceId)
        {
            IConfigBase deviceInterface = checkData?.ConfigObject;
            IConfigObject controllerInterface = IsOn(deviceInterface) ? NavigationUtilities.GetControllerInterfaceOfDeviceInterface(deviceInterface) : null;
            if (controllerInterface == null)
            {
                return;
            }
            uint max = MaxCount(controllerInterface);
            if (max != uint.MaxValue && CountOn(controllerInterface) > max)
            {
                checkData.Log(deviceInterface, feedbackServiceId, "CC_FAST_STARTUP_MAX_COUNT_EXCEEDED",
                    new MessageCellParameters(GeneralUtilities.GetLocationNavigator(deviceInterface, "LogicalNet", "sec_InterfaceOptionsHeader"),
                        new object[] { AttributeUtilities.GetName(controllerInterface), max }));
                checkData.SetReturnCode(deviceInterface, ActionReturnCode.Error);
            }
        }
    }
}
