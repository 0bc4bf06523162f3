// Stands in for the DevExpress control library (no registry serves it): the title bar of a toolbar form,
// holding bar item links.
using System.Windows.Forms;
namespace DevExpress.XtraBars.ToolbarForm
{
    public class ToolbarFormControl : Control
    {
        public ToolbarFormControl()
        {
            TitleItemLinks = new BarItemLinkCollection(this);
            Dock = DockStyle.Top;
            Height = 31;
        }

        public virtual BarManager Manager { get; set; }

        public ToolbarForm ToolbarForm { get; set; }

        public BarItemLinkCollection TitleItemLinks { get; }

        // Shows the hints of the title bar's links.
        public DevExpress.Utils.ToolTipController ToolTipController { get; set; }

        private ToolbarFormControlViewInfo viewInfo;

        public ToolbarFormControlViewInfo ViewInfo
        {
            get { return viewInfo ?? (viewInfo = new ToolbarFormControlViewInfo(this)); }
        }
    }
}
