/*
 * Office 2000 styled painting of button links, which mostly hands the work to the
 * PrimitivesPainterOffice2000 obtained through PPainter. A checked link in a menu shows its image
 * when it has one and a check mark otherwise. Highlighted backgrounds are drawn by the same
 * adornment routine as button frames.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D; 
using System.Windows.Forms;
namespace DevExpress.XtraBars.Painters {
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.ViewInfo;
	public class BarButtonOffice2000LinkPainter : BarButtonLinkPainter {
		public BarButtonOffice2000LinkPainter(BarManager manager) : base(manager) { }
		public PrimitivesPainterOffice2000 PPainter { get { return base.PPainter as PrimitivesPainterOffice2000; } }
		protected override void DrawLinkGlyphInMenu(BarLinkPaintArgs e, BarLinkState state) {
			// Links without the Checked flag keep the base menu glyph; only checked ones get the
			// image-or-check-mark choice below.
			if((e.LinkInfo.LinkState & BarLinkState.Checked) == BarLinkState.Regular) {
				base.DrawLinkGlyphInMenu(e, state);
				return;
			}
			Rectangle gp = e.LinkInfo.GlyphRect;
			if(e.LinkInfo.IsDrawPart(BarLinkParts.Glyph) && PPainter.IsExistsLinkImage(e.LinkInfo.Link)) {
				DrawLinkNormalGlyph(e, false);
				return;
			}
			PPainter.DrawLinkCheckMark(e, e.LinkInfo.GlyphRect, state);
		}
		protected override void DrawButtonLinkHighlightedBackground(BarLinkPaintArgs e, BarLinkState drawState) {
			DrawLinkButtonAdorments(e, drawState);
		}
		protected override void DrawLinkButtonAdorments(BarLinkPaintArgs e, BarLinkState drawState) {
			// A nonzero result means the primitives painter drew the adornments itself; zero falls
			// back to the base drawing.
			if(PPainter.DrawLinkButtonAdorments(PPainter, e, drawState) != 0) return;
			base.DrawLinkButtonAdorments(e, drawState);
		}
		protected override void DrawButtonLinkArrowAdormentsInMenu(BarLinkPaintArgs e, BarLinkState drawState) {
			PPainter.DrawButtonLinkArrowAdormentsInMenu(PPainter, e, drawState);
		}
	}
}
