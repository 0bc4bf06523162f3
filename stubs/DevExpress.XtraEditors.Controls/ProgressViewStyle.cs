// Stands in for the DevExpress control library (no registry serves it): whether a progress bar fills as one
// bar or as blocks.
namespace DevExpress.XtraEditors.Controls
{
    public enum ProgressViewStyle
    {
        Solid,
        Broken
    }
}
