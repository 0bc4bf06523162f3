// Stands in for the DevExpress control library (no registry serves it): a form whose title bar holds bar
// items.
using System.Windows.Forms;
namespace DevExpress.XtraBars.ToolbarForm
{
    public class ToolbarForm : Form
    {
        private ToolbarFormControl toolbarFormControl;

        // The title bar control; it must stand in Controls.
        public ToolbarFormControl ToolbarFormControl
        {
            get { return toolbarFormControl; }
            set
            {
                toolbarFormControl = value;
                if (value != null)
                {
                    value.ToolbarForm = this;
                    if (!Controls.Contains(value))
                    {
                        Controls.Add(value);
                    }
                }
            }
        }
    }
}
