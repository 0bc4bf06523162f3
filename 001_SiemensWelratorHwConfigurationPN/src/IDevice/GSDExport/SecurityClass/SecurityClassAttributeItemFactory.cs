/*
 * Builds a SecurityClassAttributeItem from a DcpRejectSetAttributeItem and an SNMP adjust item
 * whose kind depends on the target GSDML version.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.AttributeItemCollection;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass
{
    /// <summary>
    /// Implements the factory for a SecurityClassAttributeItem
    /// </summary>
    internal static class SecurityClassAttributeItemFactory
    {
        /// <summary>
        /// Create a new SecurityClassAttributeItem
        /// </summary>
        /// <returns>The new created SecurityClassAttributeItem</returns>
        public static SecurityClassAttributeItem Create(GsdmlVersion gsdmlVersion)
        {
            // One navigation instance and one attribute utility instance are created here and
            // handed to both inner items, so the two items share them.
            var iDeviceNavigation = new IDeviceNavigation();
            var iDeviceAttributeUtility = new IDeviceAttributeUtility();

            // The factory picks the SNMP adjust variant; SecurityClassAttributeItem later requires
            // its result to be exactly SNMPAdjust.
            var snmpAdjustAttributeItem = new SnmpAdjustAttributeItemFactory(iDeviceNavigation, iDeviceAttributeUtility).Create(gsdmlVersion);

            return new SecurityClassAttributeItem
                (
                new DcpRejectSetAttributeItem(iDeviceNavigation, iDeviceAttributeUtility),
                snmpAdjustAttributeItem
                );
        }
    }
}
