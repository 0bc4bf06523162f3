// Stands in for the DevExpress control library (no registry serves it): the paint style of a button.
namespace DevExpress.XtraEditors.Controls
{
    public enum PaintStyles
    {
        Default,
        Light
    }
}
