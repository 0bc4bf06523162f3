/*
 * Chooses which SNMP adjust attribute item a GSDML export uses: the stored navigation and
 * attribute utility are passed unchanged to whichever item Create picks for the target version.
 */
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.AttributeItemCollection;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass
{
    /// <summary>
    /// Implements the factory for any SnmpAdjustAttributeitem implemantation
    /// </summary>
    internal class SnmpAdjustAttributeItemFactory
    {
        private readonly IIDeviceNavigation m_IDeviceNavigation;

        private readonly IIDeviceAttributeUtility m_IDeviceAttributeUtility;

        /// <summary>
        /// Initializes a new instance of the SnmpAdjustAttributeItemFactory class.
        /// </summary>
        public SnmpAdjustAttributeItemFactory(IIDeviceNavigation iDeviceNavigation, IIDeviceAttributeUtility iDeviceAttributeUtility)
        {
            // Both dependencies are checked once here, so Create can hand them on without further
            // checks; a null argument throws ArgumentNullException.
            this.m_IDeviceNavigation = iDeviceNavigation ?? throw new ArgumentNullException("iDeviceNavigation");
            this.m_IDeviceAttributeUtility = iDeviceAttributeUtility ?? throw new ArgumentNullException("iDeviceAttributeUtility");
        }

        /// <summary>
        /// Create a new SnmpAdjustAttributeItem
        /// </summary>
        /// <returns></returns>
        public IGsdAttributeItem Create(GsdmlVersion gsdmlVersion)
        {
            // With V2.46 support the built item yields LOCAL or SNMPAdjust whenever the head
            // module supports SNMP; otherwise it yields SNMPAdjust only if PDEV is enabled and a
            // nonzero SNMP source equals the interface number, else an empty string.
            if (gsdmlVersion.IsVersionSupported("V2.46"))
            {
                return new SnmpAdjustAttributeItemWithLocalSupport(this.m_IDeviceNavigation, this.m_IDeviceAttributeUtility);
            }
            else
            {
                return new SnmpAdjustAttributeItem(this.m_IDeviceNavigation, this.m_IDeviceAttributeUtility);
            }
        }
    }
}
