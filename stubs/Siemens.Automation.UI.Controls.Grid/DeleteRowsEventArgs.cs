// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.DeleteRowsEventArgs: the rows the
// user asked to delete (and the context menu it was asked from, if any).
namespace Siemens.Automation.UI.Controls.Grid
{
    public class DeleteRowsEventArgs : System.EventArgs
    {
        public DeleteRowsEventArgs(object currentSelectedRowIdentifier, System.Windows.Forms.ContextMenuStrip contextMenu)
        {
            CurrentSelectedRowIdentifier = currentSelectedRowIdentifier;
            ContextMenu = contextMenu;
        }

        public object CurrentSelectedRowIdentifier { get; }
        public System.Windows.Forms.ContextMenuStrip ContextMenu { get; }
    }
}
