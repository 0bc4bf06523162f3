// Stands in for the DevExpress control library (no registry serves it): how a static item sizes: fixed, to
// its content, or to fill the bar.
namespace DevExpress.XtraBars
{
    public enum BarStaticItemSize
    {
        None,
        Content,
        Spring
    }
}
