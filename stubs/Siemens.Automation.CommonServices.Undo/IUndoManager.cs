// Stands in for the host framework's Siemens.Automation.CommonServices.Undo.IUndoManager.
namespace Siemens.Automation.CommonServices.Undo
{
    public interface IUndoManager
    {
        bool ModelChangesAllowed { get; }
        UndoActionPhase UndoActionPhase { get; }

        /// <summary>Raised when an undo or redo changed the data, before the commands are told.</summary>
        event UndoEventHandler DataChangesExecuted;

        /// <summary>Raised before an undo or redo runs.</summary>
        event UndoEventHandler Executing;

        /// <summary>Raised when an undo or redo ran.</summary>
        event UndoEventHandler Executed;
    }
}
