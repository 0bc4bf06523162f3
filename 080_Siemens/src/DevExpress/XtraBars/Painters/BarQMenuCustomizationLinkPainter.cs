/*
 * Paints a menu customization link that may wrap an inner link. The inner view info is drawn with
 * its own painter on top of the base button painting, and a highlight frame is added last.
 */
using System.Drawing;
using DevExpress.XtraBars.ViewInfo;

namespace DevExpress.XtraBars.Painters {
    public class BarQMenuCustomizationLinkPainter : BarButtonLinkPainter {
        public BarQMenuCustomizationLinkPainter(BarManager manager) : base(manager) { }
        public override void DrawLink(BarLinkPaintArgs e) {
            // The cast result is used without a check, so the view info must be of this type.
            BarQMenuCustomizationLinkViewInfo link = e.LinkInfo as BarQMenuCustomizationLinkViewInfo;
            base.DrawLink(e);
            if(link.InnerViewInfo != null) {
                // The inner link gets the outer link's bar background, so both share one backdrop.
                // It is then painted with new args built from the same cache and source info.
                link.InnerViewInfo.BarBackBrush = link.BarBackBrush;
                link.InnerViewInfo.Painter.DrawLink(new BarLinkPaintArgs(e.Cache, link.InnerViewInfo, e.SourceInfo));
            }
            DrawQLinkFrame(e);
        }
        protected virtual void DrawQLinkFrame(BarLinkPaintArgs e) {
            // The frame is drawn only in the Highlighted state and leaves no edge open.
            if(e.LinkInfo.CalcRealPaintState() == BarLinkState.Highlighted) {
                Rectangle r = e.LinkInfo.SelectRect;
                PPainter.DrawLinkHighlightedFrame(e, ref r, BarLinkEmptyBorder.None);
            }
        }
        /// <summary>
        /// While an inner link exists, the glyph width is narrowed to GlyphWidth - 2 just for the
        /// base call. Example: GlyphWidth 24 draws with width 22. The finally block restores the
        /// saved width even if drawing throws.
        /// </summary>
        protected override void DrawLinkGlyphInMenu(BarLinkPaintArgs e, BarLinkState state) {
            BarQMenuCustomizationLinkViewInfo link = e.LinkInfo as BarQMenuCustomizationLinkViewInfo;
            int w = link.Rects[BarLinkParts.Glyph].Width;
            try {
                if(link.InnerViewInfo != null)
                    link.Rects.SetWidth(BarLinkParts.Glyph, link.GlyphWidth - 2);
                base.DrawLinkGlyphInMenu(e, state);
            }
            finally {
                if(link.InnerViewInfo != null)
                    link.Rects.SetWidth(BarLinkParts.Glyph, w);
            }
        }
    }
}
