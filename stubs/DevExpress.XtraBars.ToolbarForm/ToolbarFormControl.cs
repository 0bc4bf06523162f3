// Stands in for the DevExpress control library (no registry serves it): the title bar of a toolbar form,
// holding bar item links.
using System.Windows.Forms;
namespace DevExpress.XtraBars.ToolbarForm
{
    public class ToolbarFormControl : Control, System.ComponentModel.ISupportInitialize
    {
        public ToolbarFormControl()
        {
            TitleItemLinks = new BarItemLinkCollection(this);
            Dock = DockStyle.Top;
            Height = 31;
        }

        private BarManager manager;

        // The control's own manager (a toolbar form manager, made on first use) until another is set.
        public virtual BarManager Manager
        {
            get { return manager ?? (manager = new ToolbarFormManager()); }
            set { manager = value; }
        }

        public ToolbarForm ToolbarForm { get; set; }

        public BarItemLinkCollection TitleItemLinks { get; }

        // Shows the hints of the title bar's links.
        public DevExpress.Utils.ToolTipController ToolTipController { get; set; }

        // The designer code's initialization brackets: the control lays out nothing of its own, so they hold nothing back.
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private ToolbarFormControlViewInfo viewInfo;

        public ToolbarFormControlViewInfo ViewInfo
        {
            get { return viewInfo ?? (viewInfo = new ToolbarFormControlViewInfo(this)); }
        }
    }
}
