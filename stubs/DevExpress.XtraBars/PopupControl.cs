// Stands in for the DevExpress control library (no registry serves it): a popup of a bar manager (a menu or
// a container of controls): what opened it last (a link or a control), or null.
namespace DevExpress.XtraBars
{
    public interface PopupControl
    {
        object Activator { get; }
    }
}
