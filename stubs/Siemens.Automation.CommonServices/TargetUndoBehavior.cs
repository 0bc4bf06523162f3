// Stands in for the host framework's undo behaviour of a command target.
namespace Siemens.Automation.CommonServices
{
    public enum TargetUndoBehavior
    {
        None,
        NotUndoable,
        CanUndo,
        ContinueUndo,
        Default,
        FireTargetUndoneEventsRecursive,
        NeverUndo,
        NoBehavior,
        NoUndo,
        No,
        NoUndoTarget,
        ViewSpecific,
        OneOrMoreUndoFrames,
        NoUpdateNeeded,
        NotRequired,
        NotRestorable,
        NotSupported,
        UndoAllowed,
        UndoListCount,
        UndoNotAllowed,
        UndoNotSupported,
        Undoable,
        ClearDirty,
        ContinueUnconditional,
        CreateUndo,
        NoneExplicitlySpecified,
    }
}
