// Stands in for the DevExpress control library (no registry serves it): the link of the quick
// customization button at the end of a bar.
namespace DevExpress.XtraBars.InternalItems
{
    public class BarQBarCustomizationItemLink : DevExpress.XtraBars.BarCustomContainerItemLink
    {
        public BarQBarCustomizationItemLink(DevExpress.XtraBars.BarItemLinks links, DevExpress.XtraBars.BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }

        // The links the customization menu lists: those of the bar it stands on.
        public System.Collections.ArrayList VisibleLinks
        {
            get
            {
                System.Collections.ArrayList links = new System.Collections.ArrayList();
                if (Bar != null) foreach (DevExpress.XtraBars.BarItemLink link in Bar.ItemLinks) if (link != this) links.Add(link);
                return links;
            }
        }

        // The links the menu really shows (e.g. the recent ones), as its control chose them.
        public System.Collections.ArrayList ReallyVisibleLinksCore { get; set; }
    }
}
