using System.Collections.Generic;
using Enums = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Automation.ObjectFrame;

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
        IList<Enums.PnIoOperatingMode> GetPnIoOperatingModesSupported(ICoreObject interfaceSubmodule);

        /// <summary>
        /// Returns true if PN device system supervision is enabled or if it is a PROFINET IO Controller or device or if it is a CPU.
        /// </summary>
        /// <param name="interfaceSubmodule">The interfacesubmodule.</param>
        bool IsPdevEnabled(ICoreObject interfaceSubmodule);

        /// <summary>
        /// Determines whether the specified coreObject is I O device operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">The coreObject.</param>
        /// <returns>
        /// 	<c>true</c> if the specified coreObject is I O device operating mode; otherwise, <c>false</c>.
        /// </returns>
        bool IsIODeviceOperatingMode(ICoreObject interfaceSubmodule);

        /// <summary>
        /// Determines whether the specified coreObject is I device operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">The coreObject.</param>
        /// <returns>
        /// 	<c>true</c> if the specified coreObject is I device operating mode; otherwise, <c>false</c>.
        /// </returns>
        bool IsIDeviceOperatingMode(ICoreObject interfaceSubmodule);

        /// <summary>
        /// Determines whether the specified coreObject is I O controller operating mode.
        /// </summary>
        /// <param name="interfaceSubmodule">The coreObject.</param>
        /// <returns>
        /// 	<c>true</c> if the specified coreObject is I O controller operating mode; otherwise, <c>false</c>.
        /// </returns>
        bool IsIOControllerOperatingMode(ICoreObject interfaceSubmodule);

        /// <summary>
        /// Gets the SNM pconfiguration source of HeadModule.
        /// </summary>
        /// <param name="headModule">The headmodule.</param>
        /// <returns>
        /// The source of SNMP configuration from attribute values.
        /// </returns>
        uint GetSnmpConfigurationSource(ICoreObject headModule);

        /// <summary>
        /// Gets a value indicating whether this pn io interface supports the security class 1 feature.
        /// </summary>
        /// <param name="headModule">The head module.</param>
        /// <value>
        /// 	<c>true</c> if this instance is security class 1 supported; otherwise, <c>false</c>.
        /// </value>
        bool IsSecurityClass1Supported(ICoreObject headModule);

        /// <summary>
        /// Gets a value indicating whether this pn io interface supports the security class 1 synce feature.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is security class 1 sync supported; otherwise, <c>false</c>.
        /// </value>
        bool IsSecurityClass1SyncSupported(ICoreObject headModule);

        /// <summary>
        /// Gets the interface number for the head module.
        /// </summary>
        /// <param name="interfaceSubmodule">The individual module.</param>
        /// <returns>The interface number.</returns>
        int GetInterfaceNumber(ICoreObject interfaceSubmodule);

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
        bool IsSNMPSupported(ICoreObject controllerModule);
    }
}
