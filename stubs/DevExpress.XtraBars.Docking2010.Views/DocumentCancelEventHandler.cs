// Stands in for the DevExpress control library (no registry serves it): the handler of a cancelable
// document event.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public delegate void DocumentCancelEventHandler(object sender, DocumentCancelEventArgs e);
}
