// Stands in for the DevExpress control library (no registry serves it): the kind of input mask of a text
// editor.
namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        None,
        Simple,
        Regular,
        RegEx,
        Numeric,
        DateTime,
        DateTimeAdvancingCaret
    }
}
