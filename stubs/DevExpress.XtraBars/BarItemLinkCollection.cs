// Stands in for the DevExpress control library (no registry serves it): the links of a bar, menu or item.
namespace DevExpress.XtraBars
{
    public class BarItemLinkCollection : BarItemLinks
    {
    }
}
