using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.AttributeItemCollection;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass
{
    /// <summary>
    /// Handels the SnmpAdjust attribute for PDEV interface submodules
    /// </summary>
    internal class SnmpAdjustAttributeItemWithLocalSupport : IGsdAttributeItem
    {
        #region "Fields"

        /// <summary>
        /// Backlink to the device navigation utility
        /// </summary>
        private readonly IIDeviceNavigation m_IDeviceNavigation;

        /// <summary>
        /// Backlink to the IDeviceAttributeUtility
        /// </summary>
        private readonly IIDeviceAttributeUtility m_IDeviceAttributeUtility;

        /// <summary>
        /// Contains the SNMP feature string "LOCAL" for GSDML version 2.46,
        /// because LOCAL is supported in the first place for GSDML version 2.46.
        /// </summary>
        private const string s_SnmpFeatureLocal = "LOCAL";

        #endregion

        #region "Methods"

        /// <summary>
        /// Initializes a new instance of the SnmpAdjustAttributeItemWithLocalSupport class.
        /// </summary>
        /// <param name="iDeviceNavigation">Backlink to the IDeviceNavigation instance</param>
        /// <param name="iDeviceAttributeUtility">Backlink to the IDeviceAttributeUtility instance</param>
        public SnmpAdjustAttributeItemWithLocalSupport(IIDeviceNavigation iDeviceNavigation, IIDeviceAttributeUtility iDeviceAttributeUtility)
        {
            this.m_IDeviceNavigation = iDeviceNavigation ?? throw new ArgumentNullException("iDeviceNavigation");
            this.m_IDeviceAttributeUtility = iDeviceAttributeUtility ?? throw new ArgumentNullException("iDeviceAttributeUtility");
        }

        /// <summary>
        /// Creates a string based AttributeItem container
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule to process</param>
        /// <returns>Returns the formatted string according the given ICoreObject</returns>
        public string GetItem(ICoreObject interfaceSubmodule)
        {
            // The head module found by the check is reused below for the SNMP configuration
            // source.
            ICoreObject headModule;
            if (false == this.IsAttributeNeededInternal(interfaceSubmodule, out headModule))
            {
                // Without SNMP support on the head module, nothing is written.
                return string.Empty;
            }

            if (this.m_IDeviceAttributeUtility.IsPdevEnabled(interfaceSubmodule))
            {
                uint snmpConfigurationSource = m_IDeviceAttributeUtility.GetSnmpConfigurationSource(headModule);
                int interfaceNumber = this.m_IDeviceAttributeUtility.GetInterfaceNumber(interfaceSubmodule);

                // "SNMPAdjust" is returned only when the configuration source equals this
                // interface's number. Any other source, including 0, gives "LOCAL". For example,
                // source 2 on interface 1 gives "LOCAL".
                if (snmpConfigurationSource != interfaceNumber)
                {
                    return s_SnmpFeatureLocal;
                }
                else
                {
                    return "SNMPAdjust";
                }
            }
            else
            {
                // When PDEV is disabled but SNMP is supported, the result is always "LOCAL".
                return s_SnmpFeatureLocal;
            }
        }

        /// <summary>
        /// Decides if the SnmpAdjustAttributeItem is needed
        /// </summary>
        /// <param name="interfaceSubmodule">Interfacesubmodule to process</param>
        /// <returns>true if the SnmpAdjust feature is required otherwise false</returns>
        public bool IsAttributeNeeded(ICoreObject interfaceSubmodule)
        {
            ICoreObject headModule;
            // The head module is discarded; only the SNMP support check matters here.
            return IsAttributeNeededInternal(interfaceSubmodule, out headModule);
        }

        private bool IsAttributeNeededInternal(ICoreObject interfaceSubmodule, out ICoreObject headModule)
        {
            // The head module is passed to IsSNMPSupported as returned, even if it is null.
            headModule = this.m_IDeviceNavigation.GetHeadOfInterface(interfaceSubmodule);
            return m_IDeviceAttributeUtility.IsSNMPSupported(headModule);
        }

        #endregion
    }
}
