// Stands in for the DevExpress control library (no registry serves it): the small parts of bars in the XP
// look.
namespace DevExpress.XtraBars.Painters
{
    public class PrimitivesPainterWindowsXP : PrimitivesPainterOffice2000
    {
        public PrimitivesPainterWindowsXP(BarManager manager) : base(manager)
        {
        }

        // A part of a visual-style class to draw, e.g. the "rebar" behind a bar.
        public static DevExpress.Utils.WXPaint.WXPPainterArgs CreateArgsCore(System.Drawing.Graphics g, string themeName, int part, int state)
        {
            return new DevExpress.Utils.WXPaint.WXPPainterArgs(g, themeName, System.Drawing.Rectangle.Empty, part, state);
        }
    }
}
