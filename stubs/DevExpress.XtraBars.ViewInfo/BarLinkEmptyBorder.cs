// Stands in for the DevExpress control library (no registry serves it): the side of a link on which it
// draws no border.
namespace DevExpress.XtraBars.ViewInfo
{
    public enum BarLinkEmptyBorder
    {
        None,
        Up,
        Down,
        Left,
        Right,
        // Every side left open: no frame at all.
        All
    }
}
