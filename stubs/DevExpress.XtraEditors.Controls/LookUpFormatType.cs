// Stands in for the DevExpress control library (no registry serves it): how a lookup column formats its
// values; the members match those of DevExpress.Utils.FormatType, which the column keeps.
namespace DevExpress.XtraEditors.Controls
{
    public enum LookUpFormatType
    {
        None,
        Numeric,
        DateTime,
        Custom
    }
}
