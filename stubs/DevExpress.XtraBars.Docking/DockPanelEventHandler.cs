// Stands in for the DevExpress control library (no registry serves it): the handler of a dock panel event.
namespace DevExpress.XtraBars.Docking
{
    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);
}
