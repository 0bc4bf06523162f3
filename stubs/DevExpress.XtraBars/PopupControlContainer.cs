// Stands in for the DevExpress control library (no registry serves it): a panel shown as a popup below a
// bar item or control.
using System;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraBars
{
    public class PopupControlContainer : Panel, PopupControl
    {
        // What opened the popup last (a link or a control), or null.
        public object Activator { get; set; }

        // Whether the popup closes when the focus leaves it, or on a click outside it.
        public bool CloseOnLostFocus { get; set; } = true;

        public bool CloseOnOuterMouseClick { get; set; } = true;

        // The least size of the form the popup shows in.
        public Size FormMinimumSize { get; set; }

        public PopupControlContainer()
        {
            Visible = false;
            BorderStyle = BorderStyle.FixedSingle;
        }

        public event EventHandler CloseUp;

        public BarManager Manager { get; set; }

        public bool IsOpened
        {
            get { return Visible; }
        }

        // Shows the panel at the screen point, on top of its form.
        public void ShowPopup(Point screenPoint)
        {
            Location = Parent == null ? screenPoint : Parent.PointToClient(screenPoint);
            Visible = true;
            BringToFront();
        }

        public void HidePopup()
        {
            if (!Visible)
            {
                return;
            }
            Visible = false;
            CloseUp?.Invoke(this, EventArgs.Empty);
        }
    }
}
