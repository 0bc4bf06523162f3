// Stands in for the DevExpress control library (no registry serves it): what a filled rectangle of a bar
// is.
namespace DevExpress.XtraBars.ViewInfo
{
    public enum RectInfoType
    {
        None,
        Background,
        Border,
        Separator
    }
}
