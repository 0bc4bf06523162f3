using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.AttributeItemCollection;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Configuration;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass
{
    /// <summary>
    /// Handels the SnmpAdjust attribute for PDEV interface submodules
    /// </summary>
    internal class SnmpAdjustAttributeItem : IGsdAttributeItem
    {
        /// <summary>
        /// Backlink to the device navigation utility
        /// </summary>
        private IIDeviceNavigation m_IDeviceNavigation;

        /// <summary>
        /// Backlink to the IDeviceAttributeUtility
        /// </summary>
        private IIDeviceAttributeUtility m_IDeviceAttributeUtility;

        /// <summary>
        /// Initializes a new instance of the SnmpAdjustAttributeItem class
        /// </summary>
        /// <param name="iDeviceNavigation">Backlink to the IDeviceNavigation instance</param>
        /// <param name="iDeviceAttributeUtility">Backlink to the IDeviceAttributeUtility instance</param>
        public SnmpAdjustAttributeItem(IIDeviceNavigation iDeviceNavigation, IIDeviceAttributeUtility iDeviceAttributeUtility)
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
            if (!this.IsAttributeNeeded(interfaceSubmodule))
            {
                return string.Empty;
            }

            return "SNMPAdjust";
        }

        /// <summary>
        /// Decides if the SnmpAdjustAttributeItem is needed
        /// </summary>
        /// <param name="interfaceSubmodule">Interfacesubmodule to process</param>
        /// <returns>true if the SnmpAdjust feature is required otherwise false</returns>
        public bool IsAttributeNeeded(ICoreObject interfaceSubmodule)
        {
            // The item applies only when PDEV is enabled, a head module exists, and the SNMP
            // configuration source is nonzero and equals this interface's number.
            if (m_IDeviceAttributeUtility.IsPdevEnabled(interfaceSubmodule))
            {
                var headModule = this.m_IDeviceNavigation.GetHeadOfInterface(interfaceSubmodule);
                if (headModule != null)
                {
                    uint snmpConfigurationSource = m_IDeviceAttributeUtility.GetSnmpConfigurationSource(headModule);
                    
                    // 0 means not explicit defined, in this case we don't configuration
                    // LOCAL because of the default behaviour is local
                    if (snmpConfigurationSource > 0)
                    {
                        // The interface number is held as a long, so the comparison with the uint
                        // source cannot overflow. For example, source 1 and interface 1 give
                        // "SNMPAdjust".
                        long interfaceNumber = this.m_IDeviceAttributeUtility.GetInterfaceNumber(interfaceSubmodule);

                        if (snmpConfigurationSource == interfaceNumber)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            

            return false;
        }
    }
}
