namespace Siemens.Welrator.Safety.SignatureService.FunctionalSignature.Telemetry
{
    /// <summary>
    /// Marks a call whose telemetry is collected often, with the type of the data it collects.
    /// </summary>
    public class HighFrequentTelemetryAttribute : System.Attribute
    {
        public HighFrequentTelemetryAttribute(System.Type telemetryDataType)
        {
            TelemetryDataType = telemetryDataType;
        }

        public System.Type TelemetryDataType { get; }
    }
}
