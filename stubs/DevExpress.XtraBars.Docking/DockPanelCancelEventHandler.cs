// Stands in for the DevExpress control library (no registry serves it): the handler of a cancelable dock
// panel event.
namespace DevExpress.XtraBars.Docking
{
    public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);
}
