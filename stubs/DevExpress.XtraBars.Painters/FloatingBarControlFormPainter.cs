// Stands in for the DevExpress control library (no registry serves it): the painter of the form of a
// floating bar.
namespace DevExpress.XtraBars.Painters
{
    public class FloatingBarControlFormPainter : ControlFormPainter
    {
        public FloatingBarControlFormPainter(BarManager manager) : base(manager)
        {
        }
    }
}
