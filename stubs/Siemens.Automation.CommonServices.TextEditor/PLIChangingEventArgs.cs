// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLIChangingEventArgs: told
// before the text editor's tree of nodes changes.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIChangingEventArgs : EventArgs
    {
    }
}
