// Stands in for the DevExpress control library (no registry serves it): the handler of a link added to or
// removed from a holder.
namespace DevExpress.XtraBars
{
    public delegate void LinkEventHandler(object sender, LinkEventArgs e);
}
