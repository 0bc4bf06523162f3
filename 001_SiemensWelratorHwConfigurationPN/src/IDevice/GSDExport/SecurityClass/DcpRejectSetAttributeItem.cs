using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.AttributeItemCollection;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Configuration;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass
{
    /// <summary>
    /// Yields "RejectDCPSet" when the head of the interface supports security class 1, and an empty
    /// string otherwise.
    /// </summary>
    internal class DcpRejectSetAttributeItem : IGsdAttributeItem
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
        /// Initializes a new instance of the DcpRejectSetAttributeItem class
        /// </summary>
        /// <param name="iDeviceAttributeUtility">Backlink to IDeviceAttributeUtility instance</param>
        /// <param name="iDeviceNavigation">Backlink to the IDeviceNavigation instance</param>
        public DcpRejectSetAttributeItem(IIDeviceNavigation iDeviceNavigation, IIDeviceAttributeUtility iDeviceAttributeUtility)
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

            return "RejectDCPSet";
        }

        /// <summary>
        /// Decides if the AttributeItem needed
        /// </summary>
        /// <param name="interfaceSubmodule">Interfacesubmodule to process</param>
        /// <returns>true if an attribute is added otherwise false</returns>
        public bool IsAttributeNeeded(ICoreObject interfaceSubmodule)
        {
            var headInterfaceSubmodule = this.m_IDeviceNavigation.GetHeadOfInterface(interfaceSubmodule);
            // A missing head module counts as not needed instead of throwing.
            if (headInterfaceSubmodule != null)
            {
                if (this.m_IDeviceAttributeUtility.IsSecurityClass1Supported(headInterfaceSubmodule))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
