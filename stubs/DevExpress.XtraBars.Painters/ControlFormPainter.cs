// Stands in for the DevExpress control library (no registry serves it): the painter of a control form
// (floating bar or popup).
namespace DevExpress.XtraBars.Painters
{
    public class ControlFormPainter
    {
        public ControlFormPainter(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; }
    }
}
