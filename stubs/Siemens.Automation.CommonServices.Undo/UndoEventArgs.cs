// Stands in for the host framework's Siemens.Automation.CommonServices.Undo event data UndoEventArgs, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Undo
{
    public class UndoEventArgs : System.EventArgs
    {
    }
}
