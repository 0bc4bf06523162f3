// Stands in for the DevExpress control library (no registry serves it): the painter of a link of a button
// item.
namespace DevExpress.XtraBars.Painters
{
    public class BarButtonLinkPainter : BarLinkPainter
    {
        public BarButtonLinkPainter(BarManager manager) : base(manager)
        {
        }
    }
}
