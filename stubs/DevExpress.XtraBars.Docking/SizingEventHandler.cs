// Stands in for the DevExpress control library (no registry serves it): the handler of a dock panel's
// resizing.
namespace DevExpress.XtraBars.Docking
{
    public delegate void SizingEventHandler(object sender, SizingEventArgs e);
}
