// Stands in for the DevExpress control library (no registry serves it): a property of an item that its links
// take over (e.g. the width of a static text).
namespace DevExpress.XtraBars
{
    public enum BarLinkProperty
    {
        Width
    }
}
