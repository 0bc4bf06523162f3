/*
 * Names of the generic methods for getting the telemetry project and object IDs.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Telemetry
{
    internal static class TelemetryConstants
    {
        internal const string GenericMethodGetTelemetryProjectId = "GenericMethodGetTelemetryProjectId";
        internal const string GenericMethodGetTelemetryObjectId = "GenericMethodGetTelemetryObjectId";
    }
}
