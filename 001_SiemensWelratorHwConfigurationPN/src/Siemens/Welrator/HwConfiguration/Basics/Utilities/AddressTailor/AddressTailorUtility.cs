using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor
{
    /// <summary>Address tailoring of an IO system: switched on at the IO controller's interface ("PnIoAddressTailoringEnabled").</summary>
    public static class AddressTailorUtility
    {
        private const string c_Enabled = "PnIoAddressTailoringEnabled";

        public static bool IsAddressTailoringEnabledIoControllerInterfaceStartObject(IConfigBase controllerInterfaceSubmodule)
        {
            return controllerInterfaceSubmodule != null
                   && controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(c_Enabled, new AttributeAccessCode(), false);
        }

        public static void SetAddressTailoringState(IConfigBase controllerInterfaceSubmodule, bool enabled)
        {
            controllerInterfaceSubmodule.AttributeAccess.SetAnyAttribute(c_Enabled, enabled);
        }

        /// <summary>Whether address tailoring is on for the interface: on it as a controller, or on the controller of its IO system.</summary>
        public static bool IsAddressTailoringEnabledAnyStartObject(IConfigBase interfaceSubmodule)
        {
            return IsAddressTailoringEnabledIoControllerInterfaceStartObject(interfaceSubmodule)
                   || IsAddressTailoringEnabledIoControllerInterfaceStartObject(NavigationUtilities.GetControllerOfDevice(interfaceSubmodule));
        }

        /// <summary>Whether the IO controller interface supports address tailoring ("PnIoAddressTailoring").</summary>
        public static bool IsAddressTailoringSupportedIoControllerInterfaceStartObject(IConfigBase controllerInterfaceSubmodule)
        {
            return controllerInterfaceSubmodule != null
                   && controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoAddressTailoring", new AttributeAccessCode(), false);
        }

        /// <summary>Switches address tailoring of a CP's interface, where the CP supports it.</summary>
        public static void SetAddressTailoringStateOnCP(IConfigBase interfaceSubmodule, bool enabled)
        {
            if (IsAddressTailoringSupportedIoControllerInterfaceStartObject(interfaceSubmodule))
            {
                SetAddressTailoringState(interfaceSubmodule, enabled);
            }
        }
    }
}
