// Stands in for the DevExpress control library (no registry serves it): the handler of a typed value that
// is not in an editor's list.
namespace DevExpress.XtraEditors.Controls
{
    public delegate void ProcessNewValueEventHandler(object sender, ProcessNewValueEventArgs e);
}
