// Stands in for the DevExpress control library (no registry serves it): a link of an item that holds other
// links (sub-menu, list).
namespace DevExpress.XtraBars
{
    public class BarCustomContainerItemLink : BarItemLink
    {
        public BarCustomContainerItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }
    }
}
