/*
 * Exposes a settable telemetry license data logger for license logging.
 */
using Siemens.Automation.Basics.TC.Logging.License;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    public interface ITelemetryLicenseLogging
    {
        ITelemetryLicenseDataLogging TelemetryLicenseDataLogging { get; set; }
    }
}
