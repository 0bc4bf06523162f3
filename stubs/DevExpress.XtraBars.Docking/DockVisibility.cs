// Stands in for the DevExpress control library (no registry serves it): whether a dock panel shows, hides,
// or slides in from its side.
namespace DevExpress.XtraBars.Docking
{
    public enum DockVisibility
    {
        Visible,
        Hidden,
        AutoHide
    }
}
