// Stands in for the DevExpress control library (no registry serves it): the painter of the small parts of
// bars (borders, separators, arrows).
namespace DevExpress.XtraBars.Painters
{
    public class PrimitivesPainter
    {
        public PrimitivesPainter(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; }
    }
}
