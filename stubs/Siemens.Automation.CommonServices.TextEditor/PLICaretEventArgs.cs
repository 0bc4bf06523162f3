// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLICaretEventArgs: told
// when the text editor's caret moved, with the range the caret now stands in.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLICaretEventArgs : EventArgs
    {
        public PLICaretEventArgs()
        {
        }

        public PLICaretEventArgs(ChangeRange caretRange)
        {
            CaretRange = caretRange;
        }

        /// <summary>The range at the caret; null where the caret stands in no node.</summary>
        public ChangeRange CaretRange { get; }
    }
}
