/*
 * Paints MDI button links exactly as the inherited large button painter does.
 */
using DevExpress.XtraBars.ViewInfo;

namespace DevExpress.XtraBars.Painters {
    public class BarMdiButtonLinkPainter : BarLargeButtonLinkPainter {
        public BarMdiButtonLinkPainter(BarManager manager) : base(manager) { }
    }
}
