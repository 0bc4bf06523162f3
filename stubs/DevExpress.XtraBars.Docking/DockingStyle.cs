// Stands in for the DevExpress control library (no registry serves it): where a dock panel is docked.
namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle
    {
        Float,
        Top,
        Bottom,
        Left,
        Right,
        Fill
    }
}
