// Stands in for the host framework's Siemens.Automation.UI.Controls event data ContextMenuEventArgs, as the PLC languages name it:
// the entries of a context menu about to show, which the handlers may remove.
namespace Siemens.Automation.UI.Controls
{
    public class ContextMenuEventArgs : System.EventArgs
    {
        public ContextMenuEventArgs()
            : this(new BarItemCollection())
        {
        }

        public ContextMenuEventArgs(BarItemCollection contextMenu)
        {
            ContextMenu = contextMenu;
        }

        public BarItemCollection ContextMenu { get; }
    }
}
