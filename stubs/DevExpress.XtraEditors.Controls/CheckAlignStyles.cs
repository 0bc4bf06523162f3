// Stands in for the DevExpress control library (no registry serves it): where a check editor's caption
// stands beside its box, or none.
namespace DevExpress.XtraEditors.Controls
{
    public enum CheckAlignStyles
    {
        LeftText,
        RightText,
        NoText
    }
}
