// Stands in for the DevExpress control library (no registry serves it): a link of a large button item.
namespace DevExpress.XtraBars
{
    public class BarLargeButtonItemLink : BarButtonItemLink
    {
        public BarLargeButtonItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }
    }
}
