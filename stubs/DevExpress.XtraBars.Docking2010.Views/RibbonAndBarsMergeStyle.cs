// Stands in for the DevExpress control library (no registry serves it): when the bars of a document merge
// into the main bars.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public enum RibbonAndBarsMergeStyle
    {
        Default,
        Always,
        WhenNotFloating,
        Never
    }
}
