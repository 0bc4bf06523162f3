// Stands in for the DevExpress control library (no registry serves it): the handler of a dock panel's
// visibility change.
namespace DevExpress.XtraBars.Docking
{
    public delegate void VisibilityChangedEventHandler(object sender, VisibilityChangedEventArgs e);
}
