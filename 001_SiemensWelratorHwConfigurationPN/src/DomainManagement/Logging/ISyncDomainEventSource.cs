using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Logging
{
    /// <summary>
    /// Event publisher for sync domain.
    /// </summary>
    public interface ISyncDomainEventSource
    {
        /// <summary>
        /// This function is used to log events that have occurred
        /// when project is operated.
        /// </summary>
        void ProjectCloseSyncDomainInfo(string projectId, string networkId, string syncDomainId, string highPerformanceMode, string fastForwardingMode);

        /// <summary>
        /// This function is used to log information about the TIA version
        /// </summary>
        void LogProjectInformation(ITiaProject tiaProject);

        /// <summary>
        /// Gets the project id.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        string GetProjectId(ICoreObject coreObject);
    }
}
