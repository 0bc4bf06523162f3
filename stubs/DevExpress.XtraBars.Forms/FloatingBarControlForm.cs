// Stands in for the DevExpress control library (no registry serves it): the form a floating bar stands in,
// kept above the manager's form.
using System.Windows.Forms;
namespace DevExpress.XtraBars.Forms
{
    public class FloatingBarControlForm : ControlForm
    {
        public FloatingBarControlForm(BarManager manager, Control containedControl) : base(manager, containedControl)
        {
        }

        // Puts the form back in its place among the windows.
        public void UpdateZ()
        {
            UpdateZOrder(InsertAfterWindow);
        }
    }
}
