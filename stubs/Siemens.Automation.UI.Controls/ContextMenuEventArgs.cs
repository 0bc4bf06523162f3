// Stands in for the host framework's Siemens.Automation.UI.Controls event data ContextMenuEventArgs, as the PLC languages name it:
// the entries of a context menu about to show, which the handlers may remove or replace, and where it shows (the
// control and the place on it).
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

        public IContextMenu ContextMenu { get; set; }

        /// <summary>The place (in the control's coordinates) the menu shows at.</summary>
        public System.Drawing.Point Location { get; set; }

        /// <summary>The control the menu shows on.</summary>
        public System.Windows.Forms.Control PEControl { get; set; }
    }
}
