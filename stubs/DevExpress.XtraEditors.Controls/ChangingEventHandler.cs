// Stands in for the DevExpress control library (no registry serves it): the handler of a value about to
// change, that can refuse or replace it.
namespace DevExpress.XtraEditors.Controls
{
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}
