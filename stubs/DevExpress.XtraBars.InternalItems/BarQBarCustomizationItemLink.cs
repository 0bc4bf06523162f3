// Stands in for the DevExpress control library (no registry serves it): the link of the quick
// customization button at the end of a bar.
namespace DevExpress.XtraBars.InternalItems
{
    public class BarQBarCustomizationItemLink : DevExpress.XtraBars.BarCustomContainerItemLink
    {
        public BarQBarCustomizationItemLink(DevExpress.XtraBars.BarItemLinks links, DevExpress.XtraBars.BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }
    }
}
