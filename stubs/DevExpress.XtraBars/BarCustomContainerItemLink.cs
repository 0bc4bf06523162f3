// Stands in for the DevExpress control library (no registry serves it): a link of an item that holds other
// links (sub-menu, list).
namespace DevExpress.XtraBars
{
    public class BarCustomContainerItemLink : BarItemLink
    {
        public BarCustomContainerItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }

        // The open menu of the link's links, or null while it is closed.
        public DevExpress.XtraBars.Controls.CustomPopupBarControl SubControl { get; set; }

        // The open menu shows the links again after the item's links changed.
        public void UpdateVisibleLinksCore()
        {
            if (SubControl != null) SubControl.UpdateViewInfo();
        }
    }
}
