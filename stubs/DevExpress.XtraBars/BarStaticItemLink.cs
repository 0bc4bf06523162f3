// Stands in for the DevExpress control library (no registry serves it): a link of a static text item.
namespace DevExpress.XtraBars
{
    public class BarStaticItemLink : BarItemLink
    {
        public BarStaticItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }
    }
}
