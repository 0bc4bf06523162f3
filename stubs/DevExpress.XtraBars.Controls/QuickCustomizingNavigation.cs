// Stands in for the DevExpress control library (no registry serves it): the keyboard moves in the quick
// customization menu of a bar, which go between its entries as in any menu of links.
namespace DevExpress.XtraBars.Controls
{
    public class QuickCustomizingNavigation : LinksNavigation
    {
        public QuickCustomizingNavigation(CustomLinksControl linksControl) : base(linksControl)
        {
        }
    }
}
