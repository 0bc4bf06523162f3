using System.Collections.Generic;
using Enums = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Automation = Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes
{
    /// <summary>
    /// Reads operating mode, system supervision, SNMP and security class attributes of interface
    /// and head modules.
    /// </summary>
    internal interface IIDeviceAttributeUtility
    {
        /// <summary>
        /// Gets the list of all PnIoOperatingModes supported for interfacesubmodule devices.
        /// </summary>
        /// <param name="interfaceSubmodule">The interfacesubmodule.</param>
        IList<Enums.PnIoOperatingMode> GetPnIoOperatingModesSupported(Automation.ICoreObject interfaceSubmodule);

        /// <summary>
        /// Returns true if PN device system supervision is enabled or if it is a PROFINET IO Controller or device or if it is a CPU.
        /// </summary>
        /// <param name="interfaceSubmodule">The interfacesubmodule.</param>
        bool IsPdevEnabled(Automation.ICoreObject interfaceSubmodule);

        /// <summary>
        /// Determines whether the specified coreObject is I O device operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">The coreObject.</param>
        /// <returns>
        /// 	<c>true</c> if the specified coreObject is I O device operating mode; otherwise, <c>false</c>.
        /// </returns>
        bool IsIODeviceOperatingMode(Automation.ICoreObject interfaceSubmodule);

        /// <summary>
        /// Determines whether the specified coreObject is I device operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">The coreObject.</param>
        /// <returns>
        /// 	<c>true</c> if the specified coreObject is I device operating mode; otherwise, <c>false</c>.
        /// </returns>
        bool IsIDeviceOperatingMode(Automation.ICoreObject interfaceSubmodule);

        /// <summary>
        /// Determines whether the specified coreObject is I O controller operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">The coreObject.</param>
        /// <returns>
        /// 	<c>true</c> if the specified coreObject is I O controller operating mode; otherwise, <c>false</c>.
        /// </returns>
        bool IsIOControllerOperatingMode(Automation.ICoreObject interfaceSubmodule);

        /// <summary>
        /// Gets the SNM pconfiguration source of HeadModule.
        /// </summary>
        /// <param name="headModule">The headmodule.</param>
        /// <returns>
        /// The source of SNMP configuration from attribute values.
        /// </returns>
        uint GetSnmpConfigurationSource(Automation.ICoreObject headModule);

        /// <summary>
        /// Gets a value indicating whether this pn io interface supports the security class 1 feature.
        /// </summary>
        /// <param name="headModule">The head module.</param>
        /// <value>
        /// 	<c>true</c> if this instance is security class 1 supported; otherwise, <c>false</c>.
        /// </value>
        bool IsSecurityClass1Supported(Automation.ICoreObject headModule);

        /// <summary>
        /// Gets a value indicating whether this pn io interface supports the security class 1 synce feature.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is security class 1 sync supported; otherwise, <c>false</c>.
        /// </value>
        bool IsSecurityClass1SyncSupported(Automation.ICoreObject headModule);

        /// <summary>
        /// Gets the interface number for the head module.
        /// </summary>
        /// <param name="interfaceSubmodule">The individual module.</param>
        /// <returns>The interface number.</returns>
        int GetInterfaceNumber(Automation.ICoreObject interfaceSubmodule);

        /// <summary>
        /// Gets a value indicating whether [is dcp synchronize settings active].
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <value>
        ///   <c>true</c> if [is dcp synchronize settings active]; otherwise, <c>false</c>.
        /// </value>
        bool IsDCPSynchronizeSettingsActive(Siemens.Automation.ObjectFrame.ICoreObject interfaceSubmodule);

        /// <summary>
        /// Determines whether the interface supports SNMP by checking the GSD flag InterfaceObjects.
        /// </summary>
        /// <param name="controllerModule">The controller module.</param>
        bool IsSNMPSupported(Automation.ICoreObject controllerModule);
    }
}
