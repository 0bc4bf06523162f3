// Stands in for the DevExpress control library (no registry serves it): the parts of a link that a point
// can hit.
namespace DevExpress.XtraBars.ViewInfo
{
    public enum BarLinkParts
    {
        None,
        Bounds,
        Glyph,
        Caption,
        Select,
        OpenArrow
    }
}
