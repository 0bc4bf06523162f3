namespace Siemens.Welrator.Safety.SignatureService.FunctionalSignature.Telemetry
{
    public class FSignatureCalculationTelemetryData
    {
    }
}
