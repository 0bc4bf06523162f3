// Stands in for the DevExpress control library (no registry serves it): what opens an editor's drop-down.
namespace DevExpress.XtraEditors.Controls
{
    public enum ShowDropDown
    {
        SingleClick,
        DoubleClick,
        Never
    }
}
