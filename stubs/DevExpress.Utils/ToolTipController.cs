// Stands in for the DevExpress control library (no registry serves it): the component that shows the
// tooltips of controls.
using System.ComponentModel;
using System.Windows.Forms;
namespace DevExpress.Utils
{
    public class ToolTipController : Component
    {
        private readonly ToolTip toolTip = new ToolTip();

        public ToolTipController()
        {
        }

        public ToolTipController(IContainer container)
        {
            container.Add(this);
        }

        public Control ActiveControl { get; set; }

        private readonly System.Collections.Generic.List<Control> clients = new System.Collections.Generic.List<Control>();

        // Shows the hints of the control: it is the active control while the mouse is over it.
        public void AddClientControl(Control control)
        {
            if (control == null || clients.Contains(control)) return;
            clients.Add(control);
            control.MouseEnter += (sender, e) => ActiveControl = control;
            control.MouseLeave += (sender, e) =>
            {
                if (ActiveControl != control) return;
                HideHint();
                ActiveControl = null;
            };
        }

        public ToolTipControlInfo ActiveObjectInfo { get; private set; }

        // Shows the tooltip of the object on the active control.
        public void SetActiveObjectInfo(ToolTipControlInfo info)
        {
            ActiveObjectInfo = info;
            if (info == null)
            {
                HideHint();
                return;
            }
            ShowHintCore(new ToolTipControllerShowEventArgs { SelectedObject = info.Object, ToolTip = info.Text, Title = info.Title });
        }

        protected virtual void ShowHintCore(ToolTipControllerShowEventArgs eShow)
        {
            if (ActiveControl != null)
            {
                toolTip.ToolTipTitle = eShow.Title ?? "";
                toolTip.Show(eShow.ToolTip ?? "", ActiveControl, ActiveControl.PointToClient(Cursor.Position));
            }
        }

        public void HideHint()
        {
            if (ActiveControl != null)
            {
                toolTip.Hide(ActiveControl);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
