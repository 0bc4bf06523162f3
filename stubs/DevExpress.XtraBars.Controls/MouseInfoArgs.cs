// Stands in for the DevExpress control library (no registry serves it): a mouse event of a bar object,
// with the control it happened on.
using System.Windows.Forms;
namespace DevExpress.XtraBars.Controls
{
    public class MouseInfoArgs : MouseEventArgs
    {
        public MouseInfoArgs(MouseEventArgs e, Control control) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Control = control;
        }

        public Control Control { get; }
    }
}
