// Stands in for the DevExpress control library (no registry serves it): how a check box shows the
// undetermined state.
namespace DevExpress.XtraEditors.Controls
{
    public enum StyleIndeterminate
    {
        Inactive,
        Unchecked,
        InactiveChecked
    }
}
