// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface interface IOamDiagnostics, the
// diagnostics of a connected device: its system state list.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamDiagnostics
    {
        IOamSystemState SystemState { get; }
    }
}
