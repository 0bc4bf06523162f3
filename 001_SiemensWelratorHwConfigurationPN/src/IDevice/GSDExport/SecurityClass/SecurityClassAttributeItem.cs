using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.AttributeItemCollection;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass
{
    /// <summary>
    /// Handels the SecurityClass supported flag for the interface submodule
    /// </summary>
    internal class SecurityClassAttributeItem : IGsdAttributeItem
    {
        #region "Fields"

        /// <summary>
        /// Value written into the collection when security class 1 applies.
        /// </summary>
        private const string s_SecurityClass1Supported = "1";

        /// <summary>
        /// Holds the AttributeItem for the DCP reject set
        /// </summary>
        private readonly IGsdAttributeItem m_DcpRejectSetAttributeItem;

        /// <summary>
        /// Holds the SnmpAdjust AttributeItem
        /// </summary>
        private readonly IGsdAttributeItem m_SnmpAdjustAttributeItem;

        #endregion "Fields"

        #region "Methods"

        /// <summary>
        /// Initializes a new instance of the SecurityClassAttributeItem class.
        /// </summary>
        public SecurityClassAttributeItem(IGsdAttributeItem dcpRejectsetAttributeItem, IGsdAttributeItem snmpAdjustAttributeItem)
        {
            m_DcpRejectSetAttributeItem = dcpRejectsetAttributeItem;
            m_SnmpAdjustAttributeItem = snmpAdjustAttributeItem;
        }

        /// <summary>
        /// Creates a string based AttributeItem container.
        /// This method has special implementation which does not care about a systemedge or if the I-device is disabled.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule to process</param>
        /// <returns>Returns the formatted string according the given ICoreObject</returns>
        public string GetItem(ICoreObject interfaceSubmodule)
        {
            // An empty string lets the collector skip this item entirely.
            if (this.IsAttributeNeeded(interfaceSubmodule) == false)
            {
                return string.Empty;
            }

            return s_SecurityClass1Supported;
        }

        /// <summary>
        /// Decides if the SecurityClass attribute may be added. This check method is special implemeneted because of the preconditions
        /// systemedge = false and the I-device must be enabled. The gsd exporter can handle this special situation
        /// because all devices are serval actived. So the user want to check all devices at once.
        /// </summary>
        /// <param name="interfaceSubmodule">Interfacesubmodule to process</param>
        /// <returns>true if SecurityClass attribute may be added otherwise false</returns>
        public bool IsAttributeNeeded(ICoreObject interfaceSubmodule)
        {
            // All three conditions must hold: the interface allows security-class export, the DCP
            // reject set applies, and the SNMP item yields exactly "SNMPAdjust". A "LOCAL" or
            // empty SNMP result therefore suppresses the flag.
            return interfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnIDeviceSecurityClassGsdmlExportSupported", new AttributeAccessCode(), false)
                && this.m_DcpRejectSetAttributeItem.IsAttributeNeeded(interfaceSubmodule)
                && this.m_SnmpAdjustAttributeItem.GetItem(interfaceSubmodule).Equals("SNMPAdjust", StringComparison.Ordinal);
        }

        #endregion "Methods"
    }
}
