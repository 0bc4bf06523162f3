// Stands in for the DevExpress control library (no registry serves it): whether an editor's text can be
// typed.
namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor,
        HideTextEditor
    }
}
