// Stands in for the host framework's Siemens.Automation.Basics.TC.Logging.License interface ITelemetryLicenseDataLogging.
namespace Siemens.Automation.Basics.TC.Logging.License
{
    public interface ITelemetryLicenseDataLogging
    {
    }
}
