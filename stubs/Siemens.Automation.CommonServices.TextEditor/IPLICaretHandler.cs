// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLICaretHandler: the
// caret of a text editor; tells when it moved.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLICaretHandler
    {
        event EventHandler<PLICaretEventArgs> CaretMoved;
    }
}
