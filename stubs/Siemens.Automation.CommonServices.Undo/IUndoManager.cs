// Stands in for the host framework's Siemens.Automation.CommonServices.Undo.IUndoManager.
namespace Siemens.Automation.CommonServices.Undo
{
    public interface IUndoManager
    {
        bool ModelChangesAllowed { get; }
        UndoActionPhase UndoActionPhase { get; }
    }
}
