// Stands in for the DevExpress control library (no registry serves it): a link of the quick customization
// menu.
namespace DevExpress.XtraBars.InternalItems
{
    public class BarQMenuCustomizationItemLink : DevExpress.XtraBars.BarButtonItemLink
    {
        public BarQMenuCustomizationItemLink(DevExpress.XtraBars.BarItemLinks links, DevExpress.XtraBars.BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }

        // The link this customization entry shows and hides.
        public DevExpress.XtraBars.BarItemLink InnerLink
        {
            get { BarQMenuCustomizationItem item = Item as BarQMenuCustomizationItem; return item == null ? null : item.InnerLink; }
        }
    }
}
