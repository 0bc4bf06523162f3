// Stands in for the DevExpress control library (no registry serves it): what a date editor takes when its
// text is no date: the date it had, or today.
namespace DevExpress.XtraEditors.Controls
{
    public enum DateOnError
    {
        Previous,
        Today
    }
}
