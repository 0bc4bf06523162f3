// Stands in for the host framework's Siemens.Automation.Diagnostics.Client.DiagnosticServices.
namespace Siemens.Automation.Diagnostics.Client
{
    public static class DiagnosticServices
    {
        /// <summary>Writes a report of the exception to the error output.</summary>
        public static void GenerateCrashReport(System.Exception exception) => System.Console.Error.WriteLine("crash report: " + exception);
    }
}
