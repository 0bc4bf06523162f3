// Stands in for the DevExpress control library (no registry serves it): the handler of a change of the
// highlighted or pressed link.
namespace DevExpress.XtraBars
{
    public delegate void HighlightedLinkChangedEventHandler(object sender, HighlightedLinkChangedEventArgs e);
}
