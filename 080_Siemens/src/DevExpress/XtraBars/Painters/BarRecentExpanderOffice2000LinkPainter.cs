/*
 * Office 2000 painters for large button links and for the expander that shows non-recent menu
 * items. The large button painter repeats the button painter's rules: checked links in menus show
 * their image or a check mark. Highlight and adornment drawing goes through
 * PrimitivesPainterOffice2000, with a fallback to the base painter. The expander's highlighted
 * background is a framed, filled rectangle.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D; 
using System.Windows.Forms;
namespace DevExpress.XtraBars.Painters {
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.ViewInfo;
	public class BarLargeButtonOffice2000LinkPainter : BarLargeButtonLinkPainter {
		public BarLargeButtonOffice2000LinkPainter(BarManager manager) : base(manager) { }
		public PrimitivesPainterOffice2000 PPainter { get { return base.PPainter as PrimitivesPainterOffice2000; } }
		protected override void DrawLinkGlyphInMenu(BarLinkPaintArgs e, BarLinkState state) {
			// Only links with the Checked flag leave the base glyph drawing.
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
			// Nonzero means the primitives painter handled the adornments; zero uses the base
			// adornments.
			if(PPainter.DrawLinkButtonAdorments(PPainter, e, drawState) != 0) return;
			base.DrawLinkButtonAdorments(e, drawState);
		}
		protected override void DrawButtonLinkArrowAdormentsInMenu(BarLinkPaintArgs e, BarLinkState drawState) {
			PPainter.DrawButtonLinkArrowAdormentsInMenu(PPainter, e, drawState);
		}
	}
	public class BarRecentExpanderOffice2000LinkPainter : BarRecentExpanderLinkPainter {
		public BarRecentExpanderOffice2000LinkPainter(BarManager manager) : base(manager) { }
		public PrimitivesPainterOffice2000 PPainter { get { return base.PPainter as PrimitivesPainterOffice2000; } }
		protected override void DrawLinkHighlightedBackgroundInMenu(BarLinkPaintArgs e, BarLinkState drawState) {
			// Nothing is drawn when the link disallows backgrounds. Otherwise a frame in the bar
			// background color surrounds a fill in the non-recent submenu color, inset by one
			// pixel.
			if(!e.LinkInfo.AllowDrawBackground) return;
			Rectangle r = e.LinkInfo.SelectRect;
			PPainter.DrawFlatFrame(e, r, PaintHelper.GetBrushColor(e.LinkInfo.BarBackBrush), false);
			r.Inflate(-1, -1);
			PaintHelper.FillRectangle(e.Graphics, DrawParameters.Colors.Brushes(BarColor.SubMenuNonRecentBackColor), r);
		}
	}
}
