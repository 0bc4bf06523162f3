/*
 * Lays out a quick-customization menu entry that can wrap another link. The entry keeps room for
 * its own check glyph and places the wrapped link's view info to the right of it. The constructor
 * fixes the glyph offset once. GlyphSize, CalcLinkSize, CalcViewInfo and UpdateLinkWidthInSubMenu
 * then fold the inner view info into the outer layout.
 */
namespace DevExpress.XtraBars.ViewInfo {
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.Helpers;
	using DevExpress.XtraBars.Controls;
	using DevExpress.Utils.Drawing;
	using DevExpress.XtraEditors.Registrator;
	using DevExpress.XtraBars.Styles.Registrator;
	using DevExpress.XtraEditors.ViewInfo;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.Utils.DrawEffects;
	using DevExpress.Utils.Base;
	
	public class BarQMenuCustomizationLinkViewInfo : BarButtonLinkViewInfo {
		BarLinkViewInfo innerViewInfo;
		/// <summary>
		/// Horizontal offset before the inner link: the base glyph width for check-style items,
		/// otherwise zero, plus the glyph indent when an inner link exists.
		/// </summary>
		int glyphWidth;
		public new DevExpress.XtraBars.InternalItems.BarQMenuCustomizationItemLink Link { get { return base.Link as DevExpress.XtraBars.InternalItems.BarQMenuCustomizationItemLink; } }
		
		public BarQMenuCustomizationLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) {
			innerViewInfo = null;
			AlwaysDrawAsInMenu = true;
			glyphWidth = base.GlyphSize.Width;
			if(Link.Item.ButtonStyle != BarButtonStyle.Check) glyphWidth = 0;
			if(Link.InnerLink != null) {
				// The inner view info is forced to draw as in a menu, with its glyph shown and no
				// background, so only this entry paints the row background.
				innerViewInfo = Link.InnerLink.CreateViewInfoCore();
				innerViewInfo.AlwaysDrawAsInMenu = true;
				innerViewInfo.AlwaysDrawGlyph = true;
				innerViewInfo.AllowDrawBackground = false;
			}
			if(InnerViewInfo != null)
				glyphWidth += DrawParameters.Constants.SubMenuQGlyphGlyphIndent;
		}
		public virtual int GlyphWidth { get { return glyphWidth; }}
		public BarLinkViewInfo InnerViewInfo { get { return innerViewInfo; } set  { innerViewInfo = value; } }
		public override Size GlyphSize {
			get {
				Size extra = base.GlyphSize;
				extra.Width = glyphWidth;
				if(InnerViewInfo != null) {
					Size sz = InnerViewInfo.GlyphSize;
					extra.Width += sz.Width;
					extra.Height = System.Math.Max(extra.Height, sz.Height);
				}
				extra = RaiseGlyphSizeEvent(extra);
				return extra;
			}
		}
		
		public override Size CalcLinkSize(Graphics g, object sourceObject) {
			Size sz = base.CalcLinkSize(g, sourceObject);
			if(InnerViewInfo != null) {
				Size innerSz = InnerViewInfo.CalcLinkSize(g, sourceObject);
				sz.Height = System.Math.Max(innerSz.Height, sz.Height);
				// Width example: a base glyph of 16, an indent of 4 and an inner glyph of 16 give
				// a GlyphSize of 36. So 32 is subtracted, and an inner width of 100 adds 68, if
				// the glyph size event leaves the size unchanged.
				sz.Width += innerSz.Width - (GlyphSize.Width - DrawParameters.Constants.SubMenuQGlyphGlyphIndent);
			}
			return sz;
		}
		
		public override void CalcViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcViewInfo(g, sourceObject, r);
			if(InnerViewInfo != null) {
				Rectangle rect = r;
				int glyphW = glyphWidth;
				// The inner link starts after the offset; for a non-check item that offset is only
				// the indent.
				rect.X += glyphW; rect.Width -= glyphW;
				InnerViewInfo.CalcViewInfo(g, sourceObject, rect);
			}
		}
		
		public override void UpdateLinkWidthInSubMenu(int linkWidth) {
			base.UpdateLinkWidthInSubMenu(linkWidth);
			if(InnerViewInfo != null) {
				Rectangle r = Bounds;
				// The inner rectangle starts where the inner glyph fills the right end of this
				// entry's glyph area and runs to this entry's right edge; the inner link is then
				// laid out again and given that width.
				r.X = GlyphRect.Right - InnerViewInfo.GlyphSize.Width;
				r.Width = Bounds.Right - r.X;
				InnerViewInfo.CalcViewInfo(BarGraphics.Graphics, SourceObject, r);
				InnerViewInfo.UpdateLinkWidthInSubMenu(r.Width);
			}
		}
	}
}
