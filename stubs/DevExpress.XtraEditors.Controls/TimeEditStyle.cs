// Stands in for the DevExpress control library (no registry serves it): how a time editor edits: spin
// buttons or a touch drop-down.
namespace DevExpress.XtraEditors.Controls
{
    public enum TimeEditStyle
    {
        TouchUI,
        SpinButtons
    }
}
