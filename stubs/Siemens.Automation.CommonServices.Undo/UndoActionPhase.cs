// Stands in for the host framework's Siemens.Automation.CommonServices.Undo.UndoActionPhase.
namespace Siemens.Automation.CommonServices.Undo
{
    public enum UndoActionPhase
    {
        Idle, GlobalUndoExecuting,
        NoRecording
    }
}
