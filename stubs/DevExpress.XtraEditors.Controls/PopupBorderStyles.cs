// Stands in for the DevExpress control library (no registry serves it): the border style of an editor's
// drop-down.
namespace DevExpress.XtraEditors.Controls
{
    public enum PopupBorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat,
        Single
    }
}
