// Stands in for the host framework's Siemens.Automation.CommonServices.Undo enum UndoAction: whether an undo or a redo ran.
namespace Siemens.Automation.CommonServices.Undo
{
    public enum UndoAction
    {
        Undo,
        Redo,
    }
}
