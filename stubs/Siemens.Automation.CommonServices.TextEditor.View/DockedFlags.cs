// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.View enum DockedFlags: the edges of the
// text view an overlay is docked to.
using System;

namespace Siemens.Automation.CommonServices.TextEditor.View
{
    [Flags]
    public enum DockedFlags
    {
        None = 0
    }
}
