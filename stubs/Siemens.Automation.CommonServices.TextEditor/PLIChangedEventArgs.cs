// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLIChangedEventArgs: told
// after the text editor's tree of nodes changed.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIChangedEventArgs : EventArgs
    {
    }
}
