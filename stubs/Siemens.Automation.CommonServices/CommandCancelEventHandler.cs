// Stands in for the host framework's Siemens.Automation.CommonServices event handler CommandCancelEventHandler, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public delegate void CommandCancelEventHandler(object sender, CommandCancelEventArgs e);
}
