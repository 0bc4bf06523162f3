// Stands in for the DevExpress control library (no registry serves it): the border style of an editor.
namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat,
        HotFlat,
        UltraFlat
    }
}
