// Stands in for the DevExpress control library (no registry serves it): something that holds links: a bar,
// a menu or a container item.
namespace DevExpress.XtraBars
{
    public interface BarLinksHolder
    {
        BarItemLink AddItem(BarItem item, LinkPersistInfo info);

        BarItemLink AddItem(BarItem item);
    }
}
