// Stands in for the DevExpress control library (no registry serves it): the painter of the bars of a
// manager.
namespace DevExpress.XtraBars.Painters
{
    public class BarPainter
    {
        public BarPainter(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; }
    }
}
