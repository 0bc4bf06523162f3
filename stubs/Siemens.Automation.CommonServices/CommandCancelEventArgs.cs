// Stands in for the host framework's Siemens.Automation.CommonServices event data CommandCancelEventArgs, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public class CommandCancelEventArgs : System.EventArgs
    {
    }
}
