/*
 * Paints the expander link of a recent-items menu as a down-pointing mark centered on the whole
 * link.
 */
using System.Drawing;
using DevExpress.XtraBars.ViewInfo;

namespace DevExpress.XtraBars.Painters {
    public class BarRecentExpanderLinkPainter : BarLinkPainter {
        public BarRecentExpanderLinkPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// The mark is centered on the link bounds instead of an open arrow rectangle, and the base
        /// adornments are not drawn.
        /// </summary>
        protected override void DrawLinkAdornmentsInMenu(BarLinkPaintArgs e, BarLinkState drawState) {
            Rectangle r = e.LinkInfo.Bounds;
            Rectangle markRect = r;
            markRect.Width = DrawParameters.Constants.BarButtonRealArrowWidth;
            markRect.Y += (r.Height - DrawParameters.Constants.BarButtonRealArrowWidth) / 2;
            markRect.X += (r.Width - DrawParameters.Constants.BarButtonRealArrowWidth) / 2;
            PPainter.DrawMark(e, SystemPens.ControlText, markRect.Location, markRect.Width, System.Windows.Forms.ArrowDirection.Down);
        }
    }
}
