// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLICaretEventArgs: told
// when the text editor's caret moved.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLICaretEventArgs : EventArgs
    {
    }
}
