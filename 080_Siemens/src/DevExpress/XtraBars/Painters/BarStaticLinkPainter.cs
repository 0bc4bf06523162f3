/*
 * Static links use the inherited link painting unchanged.
 */
namespace DevExpress.XtraBars.Painters {
    public class BarStaticLinkPainter : BarLinkPainter {
        public BarStaticLinkPainter(BarManager manager) : base(manager) { }
    }
}
