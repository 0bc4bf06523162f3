// Stands in for the DevExpress control library (no registry serves it): when a bar item is shown.
namespace DevExpress.XtraBars
{
    public enum BarItemVisibility
    {
        Always,
        Never,
        OnlyInCustomizing,
        OnlyInRuntime
    }
}
