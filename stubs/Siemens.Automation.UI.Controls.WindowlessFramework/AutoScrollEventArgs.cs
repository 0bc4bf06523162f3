// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework class AutoScrollEventArgs, as the PLC
// languages name it: the auto-scroll position of a host element changed.
using System;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class AutoScrollEventArgs : EventArgs
    {
    }
}
