// Stands in for the DevExpress control library (no registry serves it): the painter of the bars in the XP
// look.
namespace DevExpress.XtraBars.Painters
{
    public class BarWindowsXPPainter : BarPainter
    {
        public BarWindowsXPPainter(BarManager manager) : base(manager)
        {
        }
    }
}
