// Stands in for the DevExpress control library (no registry serves it): which culture the date and time
// editors follow.
namespace DevExpress.XtraEditors
{
    public enum DateTimeCulture
    {
        Default,
        CurrentCulture,
        CurrentUICulture,
        InvariantCulture
    }
}
