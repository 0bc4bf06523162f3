// Stands in for the DevExpress control library (no registry serves it): how a value is formatted for
// display.
namespace DevExpress.Utils
{
    public enum FormatType
    {
        None,
        Numeric,
        DateTime,
        Custom
    }
}
