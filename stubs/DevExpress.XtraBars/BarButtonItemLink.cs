// Stands in for the DevExpress control library (no registry serves it): a link of a button item.
namespace DevExpress.XtraBars
{
    public class BarButtonItemLink : BarItemLink
    {
        public BarButtonItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }
    }
}
