// Stands in for the DevExpress control library (no registry serves it): the painter of a link of a large
// button item.
namespace DevExpress.XtraBars.Painters
{
    public class BarLargeButtonLinkPainter : BarButtonLinkPainter
    {
        public BarLargeButtonLinkPainter(BarManager manager) : base(manager)
        {
        }
    }
}
