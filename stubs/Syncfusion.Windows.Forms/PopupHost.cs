// Stands in for the Syncfusion control library (no registry serves it): the borderless window
// that holds a drop-down (such as a combo box's list) while it is open.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class PopupHost : Form
    {
        public PopupHost()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
        }
    }
}
