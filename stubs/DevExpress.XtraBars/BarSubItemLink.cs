// Stands in for the DevExpress control library (no registry serves it): a link of a sub-menu item.
namespace DevExpress.XtraBars
{
    public class BarSubItemLink : BarCustomContainerItemLink
    {
        public BarSubItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }
    }
}
