namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// Helpers of the topology comparison.
    /// </summary>
    internal static class TopologyUtility
    {
        /// <summary>
        /// The PROFINET device name of a device item (of a lean object too): the name of station of its
        /// Ethernet node, decoded; false (and an empty name) where it has none.
        /// </summary>
        internal static bool Lean_GetProfinetDeviceNameDecoded(IConfigBase deviceItem, out string profinetDeviceName)
        {
            profinetDeviceName = string.Empty;
            IConfigObject node = deviceItem == null ? null : NavigationUtilities.GetFirstNode(deviceItem);
            string nameOfStation = node?.AttributeAccess.GetAnyAttribute("PnNameOfStation", new AttributeAccessCode(), string.Empty);
            return !string.IsNullOrEmpty(nameOfStation)
                && PnNameOfStationConverter.DecodePnNameOfStation(nameOfStation, out profinetDeviceName) == PnNameOfStationConverter.DnsNameConvertStatus.OK;
        }
    }
}
