// Stands in for the DevExpress control library (no registry serves it): the handler that edits a document
// view's menu before it shows.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
}
