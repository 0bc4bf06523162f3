// Stands in for the DevExpress control library (no registry serves it): a link of an edit item.
namespace DevExpress.XtraBars
{
    public class BarEditItemLink : BarItemLink
    {
        public BarEditItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }
    }
}
