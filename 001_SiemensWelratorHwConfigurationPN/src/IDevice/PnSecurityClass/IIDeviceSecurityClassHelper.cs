using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
    /// <summary>
    /// Services for getting dcpattributes depending on security class support.
    /// </summary>
    internal interface IIDeviceSecurityClassHelper
    {
        /// <summary>
        /// Compare the result with the editable and not editable DCP constants.
        /// </summary>
        int GetDcpReadOnlyState(ICoreObject interfaceSubmodule);
        /// <summary>
        /// Compare the result with the same DCP constants.
        /// </summary>
        int GetSynchronizeDcpState(ICoreObject interfaceSubmodule);
        /// <summary>
        /// Asks the controller, not the device, about security class 1 support.
        /// </summary>
        bool IsSecurityClass1SupportedByController(ICoreObject interfaceSubmodule);
        /// <summary>
        /// Same as above, for security class 1 sync support.
        /// </summary>
        bool IsSecurityClass1SyncSupportedByController(ICoreObject interfaceSubmodule);
    }
}
