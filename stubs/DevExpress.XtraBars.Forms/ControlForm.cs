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

        // Gives the form its new bounds while it is sized by an edge.
        protected virtual void SetFormBounds(System.Drawing.Rectangle newBounds, SizingModeEnum smode)
        {
            Bounds = newBounds;
        }

        protected virtual bool AllowMouseActivate
        {
            get { return false; }
        }

        protected virtual System.IntPtr InsertAfterWindow
        {
            get { return System.IntPtr.Zero; }
        }

        protected virtual bool CanSized
        {
            get { return false; }
        }

        protected virtual bool CanCornerSizing
        {
            get { return false; }
        }

        protected virtual bool IsNeedTitleBar
        {
            get { return false; }
        }

        protected virtual bool CanDragged(MouseEventArgs e)
        {
            return false;
        }

        protected virtual void Init()
        {
        }

        protected virtual void UpdateZOrder(System.IntPtr after)
        {
            BringToFront();
        }

        protected virtual void UpdateLocationInfo()
        {
        }

        protected virtual void UpdateTitleBar()
        {
            Invalidate();
        }

        protected virtual void DraggingChanged()
        {
        }

        protected virtual void HideDockableObject()
        {
            Hide();
        }

        protected virtual void RaiseSchemeChanged()
        {
            Invalidate(true);
        }

        // The size for the width: the contained control decides its height.
        protected virtual System.Drawing.Size CalcSizeByWidth(int width)
        {
            IFormContainedControl contained = ContainedControl as IFormContainedControl;
            return contained == null ? new System.Drawing.Size(width, ClientSize.Height) : contained.CalcSize(width);
        }

        protected virtual System.Drawing.Size CalcSizeByHeight(int width, int heightDelta)
        {
            return new System.Drawing.Size(width, ClientSize.Height + heightDelta);
        }

        public virtual bool IsNeededKey(KeyEventArgs e)
        {
            return false;
        }

        public virtual void DoSetVisible(bool newVisible)
        {
            Visible = newVisible;
        }

        public virtual bool HasShadow
        {
            get { return false; }
        }
    }
}
