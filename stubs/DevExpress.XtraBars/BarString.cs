// Stands in for the DevExpress control library (no registry serves it): the texts of the bars' own items.
namespace DevExpress.XtraBars
{
    public enum BarString
    {
        CustomizeButton,
        ResetButton
    }
}
