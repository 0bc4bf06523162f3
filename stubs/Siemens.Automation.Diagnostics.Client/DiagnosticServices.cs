// Stands in for the host framework's Siemens.Automation.Diagnostics.Client.DiagnosticServices.
namespace Siemens.Automation.Diagnostics.Client
{
    public static class DiagnosticServices
    {
    }
}
