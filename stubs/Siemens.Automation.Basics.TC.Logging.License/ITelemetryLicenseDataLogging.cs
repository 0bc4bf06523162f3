// Stands in for the host framework's Siemens.Automation.Basics.TC.Logging.License interface ITelemetryLicenseDataLogging.
namespace Siemens.Automation.Basics.TC.Logging.License
{
    public interface ITelemetryLicenseDataLogging
    {
        /// <summary>Logs which licence a grant met (049's licence invoker: the key's serial id, its name and version).</summary>
        void LogData(string serialId, string licenseName, string licenseVersion);
    }
}
