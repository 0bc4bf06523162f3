// Stands in for the DevExpress control library (no registry serves it): the painter of a link of a bar
// manager.
namespace DevExpress.XtraBars.Painters
{
    public class BarLinkPainter
    {
        public BarLinkPainter(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; }
    }
}
