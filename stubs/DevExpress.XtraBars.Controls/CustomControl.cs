// Stands in for the DevExpress control library (no registry serves it): the base of the bar controls
// (docked bars, floating bars, menus).
using System.Windows.Forms;
namespace DevExpress.XtraBars.Controls
{
    public class CustomControl : Control
    {
        public CustomControl()
        {
        }

        public CustomControl(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; set; }

        private DevExpress.XtraBars.ViewInfo.CustomControlViewInfo viewInfo;

        // The layout of the control, made for its kind by the manager on first use.
        public DevExpress.XtraBars.ViewInfo.CustomControlViewInfo ViewInfo
        {
            get { return viewInfo ?? (viewInfo = Manager == null ? null : Manager.HelperCore.CreateControlViewInfo(this)); }
        }

        // Whether the control may be disposed (a form's own bars are kept and hidden instead).
        protected virtual bool CanDispose
        {
            get { return true; }
        }

        // Whether the control has what it needs to set itself up (a manager, not yet disposed).
        protected virtual bool CanInit
        {
            get { return Manager != null && !IsDisposed; }
        }

        // Set while the control is being disposed, when it no longer lays itself out.
        protected bool Destroying
        {
            get { return Disposing || IsDisposed; }
        }

        // The form the control is shown on (its own popup or floating form, or the manager's form).
        public virtual Form Form
        {
            get { return FindForm(); }
        }

        public virtual bool IsVertical
        {
            get { return false; }
        }

        public virtual bool IsMultiLine
        {
            get { return false; }
        }

        public virtual bool IsSubMenu
        {
            get { return false; }
        }

        // The link whose sub-menu or popup this control shows; null for a bar.
        public virtual BarItemLink OwnerLink
        {
            get { return null; }
            set { }
        }

        public virtual object PopupCreator
        {
            get { return null; }
            set { }
        }

        public virtual System.Drawing.Rectangle PopupOwnerRectangle
        {
            get { return System.Drawing.Rectangle.Empty; }
        }

        public virtual int MenuBarWidth
        {
            get { return 0; }
            set { }
        }

        // Whether the popup may open as a child of this control (a sub-menu of a menu).
        public virtual bool CanOpenAsChild(IPopup popup)
        {
            return false;
        }

        public virtual bool CanCloseByTimer
        {
            get { return false; }
        }

        protected virtual bool CanUseBackImage
        {
            get { return false; }
        }

        protected virtual bool IsAllowShowMenusOnRightClick
        {
            get { return true; }
        }

        protected virtual void Init()
        {
        }

        public virtual bool IsNeededKey(KeyEventArgs e)
        {
            return false;
        }

        public virtual bool CanHighlight(BarItemLink link)
        {
            return link != null && link.Item != null && link.Item.Enabled;
        }

        // Whether the highlight must stay on the current link instead of moving to the new one.
        public virtual bool LockHighlight(BarItemLink newLink)
        {
            return false;
        }

        public virtual bool ShouldCloseOnLostFocus(Control newFocus)
        {
            return newFocus != this;
        }

        public virtual bool ShouldCloseOnOuterClick(MouseInfoArgs e)
        {
            return true;
        }

        public virtual System.Drawing.Size CalcMinWidth()
        {
            return new System.Drawing.Size(MinimumSize.Width, Height);
        }

        public virtual System.Drawing.Size CalcSize(int width)
        {
            return new System.Drawing.Size(width, Height);
        }

        public virtual void DoSetVisible(bool newVisible)
        {
            Visible = newVisible;
        }

        public virtual void RaisePaintMenuBar(BarCustomDrawEventArgs e)
        {
        }

        protected virtual void RaiseSchemeChanged()
        {
            UpdateBackground();
        }

        protected virtual void UpdateVisibleLinks()
        {
        }

        public virtual void UpdateBackground()
        {
            Invalidate();
        }

        public virtual void UpdateViewInfo()
        {
            Invalidate();
        }

        public virtual void LayoutChanged()
        {
            PerformLayout();
            Invalidate();
        }
    }
}
