// Stands in for the host framework's Siemens.Automation.Basics.Clipboard class StandardDragDropSupport: the standard drag and drop
// support of a browsable grid; grids derive their own and override what a drop on the body does.
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Automation.Basics.Clipboard
{
    public class StandardDragDropSupport : IDragDropSupport
    {
        protected virtual void OnBodyDragDrop(IGrid body, DragEventArgs args)
        {
        }
    }
}
