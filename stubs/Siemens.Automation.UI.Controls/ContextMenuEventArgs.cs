// Stands in for the host framework's Siemens.Automation.UI.Controls event data ContextMenuEventArgs, as the PLC languages name it:
// the entries of a context menu about to show, which the handlers may remove.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls
{
    public class ContextMenuEventArgs : System.EventArgs
    {
        public ContextMenuEventArgs()
            : this(new List<IBarItem>())
        {
        }

        public ContextMenuEventArgs(IList<IBarItem> contextMenu)
        {
            ContextMenu = contextMenu;
        }

        public IList<IBarItem> ContextMenu { get; }
    }
}
