// Stands in for the DevExpress control library (no registry serves it): a link of a sub-menu item.
namespace DevExpress.XtraBars
{
    public class BarSubItemLink : BarCustomContainerItemLink
    {
        // Whether the sub-menu opens when it has no links (showing an empty entry).
        public bool AllowOpenEmpty { get; set; }

        public BarSubItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }
    }
}
