// Stands in for the host framework's Siemens.Automation.Basics.TC.Logging.License class LogLicenseData: the telemetry logger
// of the licences granted. No telemetry is sent here; the data goes to the trace.
namespace Siemens.Automation.Basics.TC.Logging.License
{
    public class LogLicenseData : ITelemetryLicenseDataLogging
    {
        public void LogData(string serialId, string licenseName, string licenseVersion)
        {
            System.Diagnostics.Trace.WriteLine("Licence: " + licenseName + " " + licenseVersion + " (" + serialId + ")");
        }
    }
}
