// Stands in for the DevExpress control library (no registry serves it): the direction a progress bar fills.
namespace DevExpress.XtraEditors.Controls
{
    public enum ProgressKind
    {
        Horizontal,
        Vertical
    }
}
