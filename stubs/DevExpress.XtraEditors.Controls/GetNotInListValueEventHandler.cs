// Stands in for the DevExpress control library (no registry serves it): the handler that gives the value
// of a field a list does not hold.
namespace DevExpress.XtraEditors.Controls
{
    public delegate void GetNotInListValueEventHandler(object sender, GetNotInListValueEventArgs e);
}
