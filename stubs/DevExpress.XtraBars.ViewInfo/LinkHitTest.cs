// Stands in for the DevExpress control library (no registry serves it): the part of a link that a point
// hits.
namespace DevExpress.XtraBars.ViewInfo
{
    public enum LinkHitTest
    {
        None,
        Link,
        OpenArrow
    }
}
