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

        /// <summary>Whether the IO controller interface supports machine tailoring ("PnIoMachineTailoring").</summary>
        public static bool IsMachineTailoringSupportedIoControllerInterfaceStartObject(IConfigBase controllerInterfaceSubmodule)
        {
            return GetFlag(controllerInterfaceSubmodule, "PnIoMachineTailoring");
        }

        /// <summary>Whether the port's transmission settles itself (auto negotiation, "PnPortAutoNegotiation"), as a tailored port needs.</summary>
        public static bool CheckMAUTypeStatus(IConfigBase port)
        {
            return port != null && port.AttributeAccess.GetAnyAttribute("PnPortAutoNegotiation", new AttributeAccessCode(), true);
        }

        /// <summary>
        /// Takes the programmable peer setting of the interface's ports from a PDMasterTailorData block: after the
        /// block header (6 bytes) and the device part (3 words), one entry of 6 words a port (local slot, local
        /// subslot, tailor properties ...); a port has a programmable peer when peer mode bit 2 is set and bit 1 not.
        /// </summary>
        public static void SetProgrammablePeerAttribute(byte[] pdMasterTailorDataBlock, IConfigBase interfaceSubmodule)
        {
            const int portsOffset = 12;
            const int entryLength = 12;
            if (pdMasterTailorDataBlock == null || interfaceSubmodule == null || pdMasterTailorDataBlock.Length < portsOffset)
            {
                return;
            }
            int count = (pdMasterTailorDataBlock[10] << 8) | pdMasterTailorDataBlock[11];
            IConfigObjectCollection ports = NavigationUtilities.GetPortModules(interfaceSubmodule);
            for (int i = 0; i < count && portsOffset + (i + 1) * entryLength <= pdMasterTailorDataBlock.Length; i++)
            {
                int entry = portsOffset + i * entryLength;
                int subslot = (pdMasterTailorDataBlock[entry + 2] << 8) | pdMasterTailorDataBlock[entry + 3];
                int properties = (pdMasterTailorDataBlock[entry + 4] << 8) | pdMasterTailorDataBlock[entry + 5];
                IConfigObject port = ports?.FirstOrDefault(p => AttributeUtilities.GetPnSubslotNumber(p) == subslot);
                if (port != null)
                {
                    SetProgrammablePeerStatus(port, (properties & 1) == 0 && (properties & 2) != 0);
                }
            }
        }

        private static bool GetFlag(IConfigBase configObject, string name)
        {
            return configObject != null && configObject.AttributeAccess.GetAnyAttribute(name, new AttributeAccessCode(), false);
        }
    }
}
