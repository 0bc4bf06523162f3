// Stands in for the DevExpress control library (no registry serves it): a side of a link, for its indent.
namespace DevExpress.XtraBars.ViewInfo
{
    public enum BarIndent
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
