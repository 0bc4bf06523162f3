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

        private DevExpress.XtraBars.Objects.TitleBarEl titleBar;
        private SizingModeEnum sizingMode;
        private bool isFormDragging;

        // Where the mouse was when sizing began.
        protected System.Drawing.Point lastCursorPos;

        // The caption bar of the form.
        public DevExpress.XtraBars.Objects.TitleBarEl TitleBar
        {
            get
            {
                if (titleBar == null)
                {
                    titleBar = new DevExpress.XtraBars.Objects.TitleBarEl(Manager);
                    titleBar.Control = this;
                }
                return titleBar;
            }
        }

        // The edge being dragged to size the form; the mouse stays captured meanwhile.
        protected SizingModeEnum SizingMode
        {
            get { return sizingMode; }
            set
            {
                sizingMode = value;
                Capture = value != SizingModeEnum.None;
            }
        }

        protected bool IsFormDragging
        {
            get { return isFormDragging; }
            set
            {
                if (isFormDragging == value) return;
                isFormDragging = value;
                DraggingChanged();
            }
        }

        // The edge under the screen point that sizes the form (within four pixels of it), if it may be sized.
        protected SizingModeEnum CheckCanSize(System.Drawing.Point screenPoint)
        {
            if (!CanSized) return SizingModeEnum.None;
            System.Drawing.Point p = PointToClient(screenPoint);
            if (p.X >= 0 && p.X < 4) return SizingModeEnum.Left;
            if (p.Y >= 0 && p.Y < 4) return SizingModeEnum.Top;
            return SizingModeEnum.None;
        }

        // Turns the size of the contained control into the form's (toForm) or back: the form adds its
        // one-pixel border and, where it has one, its caption bar.
        protected void CalcFormSize(ref System.Drawing.Size size, bool toForm)
        {
            int caption = IsNeedTitleBar ? TitleBar.CalcHeight(null, 0) : 0;
            int width = 2, height = 2 + caption;
            if (toForm) size = new System.Drawing.Size(size.Width + width, size.Height + height);
            else size = new System.Drawing.Size(size.Width - width, size.Height - height);
        }

        public void LayoutChanged()
        {
            PerformLayout();
            Invalidate();
        }

        // The look changed: the form and its caption are drawn anew.
        public void UpdateSchemeCore()
        {
            RaiseSchemeChanged();
            UpdateTitleBar();
        }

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
