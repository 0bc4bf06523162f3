// Stands in for the DevExpress control library (no registry serves it): the small parts of bars in the XP
// look.
namespace DevExpress.XtraBars.Painters
{
    public class PrimitivesPainterWindowsXP : PrimitivesPainter
    {
        public PrimitivesPainterWindowsXP(BarManager manager) : base(manager)
        {
        }
    }
}
