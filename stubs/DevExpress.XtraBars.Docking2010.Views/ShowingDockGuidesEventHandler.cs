// Stands in for the DevExpress control library (no registry serves it): the handler that chooses the dock
// guides of a dragged document.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public delegate void ShowingDockGuidesEventHandler(object sender, ShowingDockGuidesEventArgs e);
}
