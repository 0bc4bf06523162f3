// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class
// PLIPersistedFoldingEventArgs: told when the persisted folding of the text editor changed, with the text the
// undo and redo of the change show.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIPersistedFoldingEventArgs : EventArgs
    {
        public PLIPersistedFoldingEventArgs(string undoRedoText)
        {
            UndoRedoText = undoRedoText;
        }

        public string UndoRedoText { get; }
    }
}
