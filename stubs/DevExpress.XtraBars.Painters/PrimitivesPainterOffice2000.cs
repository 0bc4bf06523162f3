// Stands in for the DevExpress control library (no registry serves it): the small parts of bars in the
// Office 2000 look.
namespace DevExpress.XtraBars.Painters
{
    public class PrimitivesPainterOffice2000 : PrimitivesPainter
    {
        public PrimitivesPainterOffice2000(BarManager manager) : base(manager)
        {
        }
    }
}
