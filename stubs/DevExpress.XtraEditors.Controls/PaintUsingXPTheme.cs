// Stands in for the DevExpress control library (no registry serves it): whether an editor is drawn in the
// system's visual style.
namespace DevExpress.XtraEditors.Controls
{
    public enum PaintUsingXPTheme
    {
        Allow,
        Deny
    }
}
