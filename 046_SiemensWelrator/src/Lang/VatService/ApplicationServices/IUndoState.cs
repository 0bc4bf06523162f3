/*
 * Exposes whether undo or redo is running, in general or in persistence, the redo stack size, and
 * events around each undo execution.
 */
using Siemens.Automation.CommonServices.Undo;

namespace Siemens.Welrator.Lang.VatService.ApplicationServices
{
    internal interface IUndoState
    {
        bool IsUndoRedoActive { get; }
        bool IsUndoRedoInPersistenceActive { get; }

        int RedoStackSize { get; }

        event UndoEventHandler Executing;

        event UndoEventHandler Executed;
    }
}
