using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Logging
{
    /// <summary>
    /// Event publisher for sync role of devices.
    /// </summary>
    public interface ISyncRoleEventSource
    {
        /// <summary>
        /// This function is used to log sync role details,
        /// when PNIO-device is added to sync-domain
        /// </summary>
        void LogSyncRoleDetails(string syncRole, string deviceId, string deviceType, string mlfb, string projectId, string plcProfinetType, string plcReferenceId, string plcProfinetReferenceId, string syncDomainId);

        /// <summary>
        /// Assigns the device information for logging the sync role.
        /// </summary>
        void AssignDeviceInfo(IConfigBase interfaceSubmodule);

        /// <summary>
        /// Logs IO connector.
        /// </summary>
        void LogSyncRole(List<ICoreObject> ioConnectors);

        /// <summary>
        /// Gets the project id.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        string GetProjectId(ICoreObject coreObject);
    }
}
