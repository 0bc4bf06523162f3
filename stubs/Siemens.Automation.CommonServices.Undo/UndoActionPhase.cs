// Stands in for the host framework's Siemens.Automation.CommonServices.Undo.UndoActionPhase.
namespace Siemens.Automation.CommonServices.Undo
{
    public enum UndoActionPhase
    {
        Idle, GlobalUndoExecuting,
        NoRecording,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Redo = 3,
        Undo = 4,
        ExecutingUndo = 5,
        ExecutingRedo = 6,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        Default = Idle,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        None = 7,
    }
}
