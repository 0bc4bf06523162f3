// Stands in for the DevExpress control library (no registry serves it): the tooltip about to show and the
// object it is for.
using System;
namespace DevExpress.Utils
{
    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public object SelectedObject { get; set; }

        public string ToolTip { get; set; }

        public string Title { get; set; }
    }
}
