// Stands in for the DevExpress control library (no registry serves it): the control of a sub-menu.
namespace DevExpress.XtraBars.Controls
{
    public class SubMenuBarControl : CustomPopupBarControl
    {
        public SubMenuBarControl(BarManager manager, BarItemLinks links) : base(manager, links)
        {
        }
    }
}
