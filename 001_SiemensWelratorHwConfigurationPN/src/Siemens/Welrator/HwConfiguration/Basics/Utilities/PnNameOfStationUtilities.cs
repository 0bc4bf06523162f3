using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// The PROFINET name of station of an interface. Unencoded it is the name the user gave the device
    /// ("PnDeviceName" of the interface's node) or, when none is given, the name of the interface's owner (the
    /// station of a head module, else the CPU or CP), followed by the interface's name when the owner has several
    /// PROFINET interfaces. Encoded (DNS-conformant) it is the node's "PnNameOfStation" when set, else the
    /// unencoded name converted.
    /// </summary>
    public static class PnNameOfStationUtilities
    {
        public static PnNameOfStationConverter.DnsNameConvertStatus GenerateUnencodedPnNameOfStation(IConfigBase interfaceSubmodule, out string nameOfStation)
        {
            return GenerateUnencodedPnNameOfStation_Internal(interfaceSubmodule, out nameOfStation);
        }

        public static PnNameOfStationConverter.DnsNameConvertStatus GenerateUnencodedPnNameOfStation_Internal(IConfigBase interfaceSubmodule, out string nameOfStation)
        {
            nameOfStation = string.Empty;
            if (interfaceSubmodule == null)
            {
                return PnNameOfStationConverter.DnsNameConvertStatus.InvalidName;
            }
            IConfigObject node = NavigationUtilities.GetFirstNode(interfaceSubmodule);
            string deviceName = node?.AttributeAccess.GetAnyAttribute("PnDeviceName", new AttributeAccessCode(), string.Empty);
            if (!string.IsNullOrEmpty(deviceName))
            {
                nameOfStation = deviceName;
                return PnNameOfStationConverter.DnsNameConvertStatus.OK;
            }
            string ownerName = OwnerName(interfaceSubmodule, out string interfaceName);
            nameOfStation = string.IsNullOrEmpty(interfaceName) ? ownerName : ownerName + "." + interfaceName;
            return string.IsNullOrEmpty(nameOfStation) ? PnNameOfStationConverter.DnsNameConvertStatus.InvalidName : PnNameOfStationConverter.DnsNameConvertStatus.OK;
        }

        public static PnNameOfStationConverter.DnsNameConvertStatus GenerateEncodedPnNameOfStation(IConfigBase interfaceSubmodule, out string nameOfStation)
        {
            return GenerateEncodedPnNameOfStation_Internal(interfaceSubmodule, out nameOfStation, false);
        }

        /// <summary>The encoded name of station; <paramref name="allowLabelStartWithDigit"/> lets a label start with a digit (else it gets an "x" in front).</summary>
        public static PnNameOfStationConverter.DnsNameConvertStatus GenerateEncodedPnNameOfStation_Internal(IConfigBase interfaceSubmodule, out string nameOfStation, bool allowLabelStartWithDigit)
        {
            nameOfStation = string.Empty;
            if (interfaceSubmodule == null)
            {
                return PnNameOfStationConverter.DnsNameConvertStatus.InvalidName;
            }
            IConfigObject node = NavigationUtilities.GetFirstNode(interfaceSubmodule);
            string stored = node?.AttributeAccess.GetAnyAttribute("PnNameOfStation", new AttributeAccessCode(), string.Empty);
            if (!string.IsNullOrEmpty(stored))
            {
                nameOfStation = stored;
                return PnNameOfStationConverter.DnsNameConvertStatus.OK;
            }
            string deviceName = node?.AttributeAccess.GetAnyAttribute("PnDeviceName", new AttributeAccessCode(), string.Empty);
            if (!string.IsNullOrEmpty(deviceName))
            {
                return PnNameOfStationConverter.EncodePnNameOfStation(deviceName, null, null, out nameOfStation, allowLabelStartWithDigit);
            }
            string ownerName = OwnerName(interfaceSubmodule, out string interfaceName);
            return PnNameOfStationConverter.EncodePnNameOfStation(ownerName, interfaceName, null, out nameOfStation, allowLabelStartWithDigit);
        }

        /// <summary>The name of the interface's owner; the interface's name too when the owner has more than one PROFINET interface.</summary>
        private static string OwnerName(IConfigBase interfaceSubmodule, out string interfaceName)
        {
            interfaceName = null;
            IConfigObject owner = NavigationUtilities.GetOwnerOfInterface(interfaceSubmodule);
            if (owner == null)
            {
                return AttributeUtilities.GetName(interfaceSubmodule);
            }
            IConfigBase named = DeviceItemType.IsHeadmodule(owner) ? (IConfigBase)NavigationUtilities.GetDevice(owner) ?? owner : owner;
            int pnInterfaces = NavigationUtilities.GetInterfaceSubmodules(owner)?.Count(AttributeUtilities.IsPnInterfaceSubmodule) ?? 0;
            if (pnInterfaces > 1)
            {
                interfaceName = AttributeUtilities.GetName(interfaceSubmodule);
            }
            return AttributeUtilities.GetName(named);
        }
    }
}
