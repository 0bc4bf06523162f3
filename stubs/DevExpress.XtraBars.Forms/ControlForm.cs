// Stands in for the DevExpress control library (no registry serves it): the borderless form that holds a
// floating bar or popup.
using System.Windows.Forms;
namespace DevExpress.XtraBars.Forms
{
    public class ControlForm : Form
    {
        public ControlForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
        }

        public ControlForm(BarManager manager, Control containedControl) : this()
        {
            Manager = manager;
            ContainedControl = containedControl;
            if (containedControl != null)
            {
                containedControl.Dock = DockStyle.Fill;
                Controls.Add(containedControl);
                IFormContainedControl contained = containedControl as IFormContainedControl;
                if (contained != null)
                {
                    contained.SetParentForm(this);
                    ClientSize = contained.CalcSize(containedControl.Width);
                }
            }
        }

        public BarManager Manager { get; }

        public Control ContainedControl { get; }

        public virtual bool HasShadow
        {
            get { return false; }
        }
    }
}
