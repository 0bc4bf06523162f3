// Stands in for the host framework's Siemens.Automation.CommonServices.Undo event handler UndoEventHandler, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Undo
{
    public delegate void UndoEventHandler(object sender, UndoEventArgs e);
}
