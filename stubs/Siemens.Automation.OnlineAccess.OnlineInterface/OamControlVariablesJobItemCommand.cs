// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamControlVariablesJobItemCommand,
// as the PLC languages name it: what a control-and-monitor item does with its variables.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamControlVariablesJobItemCommand
    {
        OamControlVariablesJobItemCommandReadVariables,
        OamControlVariablesJobItemCommandWriteVariables,
    }
}
