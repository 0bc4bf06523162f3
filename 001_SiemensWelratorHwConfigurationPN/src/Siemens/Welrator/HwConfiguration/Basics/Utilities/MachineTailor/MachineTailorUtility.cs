using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor
{
    /// <summary>
    /// The machine tailoring settings: an IO device interface may be optional ("PnIoInterfaceIsOptional"), a port may
    /// have a programmable peer ("PnIoProgrammablePeer") or several alternative partners ("PnIsMultipleConnectionEnabled").
    /// </summary>
    public static class MachineTailorUtility
    {
        private const string c_IsOptional = "PnIoInterfaceIsOptional";
        private const string c_ProgrammablePeer = "PnIoProgrammablePeer";
        private const string c_MultipleConnection = "PnIsMultipleConnectionEnabled";

        public static bool IsOptionalDeviceEnabled(IConfigBase interfaceSubmodule)
        {
            return GetFlag(interfaceSubmodule, c_IsOptional);
        }

        public static void SetOptionalDeviceStatus(IConfigBase interfaceSubmodule, bool isOptional)
        {
            interfaceSubmodule.AttributeAccess.SetAnyAttribute(c_IsOptional, isOptional);
        }

        public static bool IsProgrammablePeerEnabled(this IConfigBase port)
        {
            return GetFlag(port, c_ProgrammablePeer);
        }

        public static void SetProgrammablePeerStatus(IConfigBase port, bool isProgrammablePeer)
        {
            port.AttributeAccess.SetAnyAttribute(c_ProgrammablePeer, isProgrammablePeer);
        }

        /// <summary>Whether a port of the interface has a programmable peer.</summary>
        public static bool HasInterfaceProgrammablePeer(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && NavigationUtilities.GetPortModules(interfaceSubmodule).Any(IsProgrammablePeerEnabled);
        }

        public static bool IsMultipleConnectionEnabled(IConfigBase port)
        {
            return GetFlag(port, c_MultipleConnection);
        }

        /// <summary>Whether the IO device interface takes part in machine tailoring: it is optional or a port of it has a programmable peer.</summary>
        public static bool IsMachineTailoringEnabledForIoDeviceInterface(IConfigBase deviceInterfaceSubmodule)
        {
            return IsOptionalDeviceEnabled(deviceInterfaceSubmodule) || HasInterfaceProgrammablePeer(deviceInterfaceSubmodule);
        }

        /// <summary>Whether the controller's IO system is tailored: one of its IO devices takes part in machine tailoring.</summary>
        public static bool IsIoSystemMachineTailorable(IConfigBase controllerInterfaceSubmodule)
        {
            if (controllerInterfaceSubmodule == null)
            {
                return false;
            }
            return NavigationUtilities.GetDevicesOfController(controllerInterfaceSubmodule).Any(IsMachineTailoringEnabledForIoDeviceInterface);
        }

        private static bool GetFlag(IConfigBase configObject, string name)
        {
            return configObject != null && configObject.AttributeAccess.GetAnyAttribute(name, new AttributeAccessCode(), false);
        }
    }
}
