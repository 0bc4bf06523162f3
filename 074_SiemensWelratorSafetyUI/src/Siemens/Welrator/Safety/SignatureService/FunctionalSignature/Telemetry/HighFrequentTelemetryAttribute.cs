namespace Siemens.Welrator.Safety.SignatureService.FunctionalSignature.Telemetry
{
    public class HighFrequentTelemetryAttribute : System.Attribute
    {
    }
}
