/*
 * Computes the paint state and layout of button links on a bar, in a vertical bar and in a menu.
 * When the button is a drop-down that does not act as one, it reserves an open-arrow strip at the
 * right of the select rectangle. UpdateLinkInfo adds the OpenArrow draw part, and the size and
 * rectangle calculations read it back through IsDrawPart, so it has to run before them. The
 * large-button class uses large images and a larger glyph size outside menus. It picks a per-state
 * glyph or image-list index and falls back to the normal-state image.
 */
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraBars.ViewInfo {
	public class BarButtonLinkViewInfo : BarLinkViewInfo {
		public BarButtonLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
		public virtual BarButtonItemLink Link { get { return base.Link as BarButtonItemLink; } }
		/// <summary>
		/// A glyph slot is drawn for a down check-style button even when it has no image.
		/// </summary>
		public override bool IsDrawAnyGlyph { get { return base.Link.IsImageExist || (Link.Item.ButtonStyle == BarButtonStyle.Check && Link.Item.Down); } } 
		/// <summary>
		/// The order of the tests matters. Down adds Checked. An opened link returns plain
		/// Highlighted and drops every other flag. Outside a menu, a checked state keeps all its
		/// flags. With an open arrow, any Pressed collapses to Pressed alone. For example,
		/// Highlighted|Pressed on an arrowed, not-down button gives Pressed.
		/// </summary>
		protected override BarLinkState CalcLinkState() {
			BarLinkState state = base.CalcLinkState();
			if(Link.Item.Down) state |= BarLinkState.Checked;
			if(Link.Opened) return BarLinkState.Highlighted;
			if(!IsLinkInMenu && (state & BarLinkState.Checked) != 0) return BarLinkState.Checked | state;
			if(IsDrawPart(BarLinkParts.OpenArrow) && (state & BarLinkState.Pressed) != 0) return BarLinkState.Pressed;
			return state;
		}
		protected virtual bool IsNeedOpenArrow { get { return Link.Item.ButtonStyle == BarButtonStyle.DropDown && !Link.Item.ActAsDropDown; } }
		public override void UpdateLinkInfo(object sourceObject) {
			base.UpdateLinkInfo(sourceObject);
			if(IsNeedOpenArrow)
				drawParts |= BarLinkParts.OpenArrow;
		}
		/// <summary>
		/// In a menu, Checked is stripped and the other flags are kept. On a bar, checked plus
		/// highlighted paints as Pressed, and checked alone paints as Checked.
		/// </summary>
		public override BarLinkState CalcRealPaintState() {
			if((LinkState & BarLinkState.Checked) != 0) {
				if(IsLinkInMenu) {
					return LinkState & ~BarLinkState.Checked;
				}
				else {
					if((LinkState & BarLinkState.Highlighted) != 0) return BarLinkState.Pressed;
					return BarLinkState.Checked;
				}
			}
			return base.CalcRealPaintState();
		}
		protected override Size CalcLinkHorizontalSize(Graphics g, object sourceObject) {
			Size size = base.CalcLinkHorizontalSize(g, sourceObject);
			if(IsDrawPart(BarLinkParts.OpenArrow)) size.Width += DrawParameters.Constants.BarButtonArrowWidth;
			return size;
		}
		protected override Size CalcLinkVerticalSize(Graphics g, object sourceObject) {
			Size size = base.CalcLinkVerticalSize(g, sourceObject);
			if(IsDrawPart(BarLinkParts.OpenArrow)) size.Width += DrawParameters.Constants.BarButtonArrowWidth;
			return size;
		}
		/// <summary>
		/// The arrow strip takes the rightmost BarButtonArrowWidth of the select rectangle, and the
		/// glyph is re-centred in the bounds minus that strip. For example, bounds X=0 and width
		/// 40, glyph width 16 and arrow 10 give glyph X = (40-16-10)/2 = 7.
		/// </summary>
		protected override void CalcVerticalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcVerticalViewInfo(g, sourceObject, r);
			if(!IsDrawPart(BarLinkParts.OpenArrow)) return;
			Rectangle rect = Rects[BarLinkParts.Select];
			if(IsDrawPart(BarLinkParts.OpenArrow)) {
				rect.X = rect.Right - DrawParameters.Constants.BarButtonArrowWidth;
				rect.Width = DrawParameters.Constants.BarButtonArrowWidth;
				Rectangle rectGlyph = Rects[BarLinkParts.Glyph];
				Rectangle rectBounds = Rects[BarLinkParts.Bounds];
				rectGlyph.X = rectBounds.X + (rectBounds.Width - GlyphSize.Width - rect.Width) / 2;
				Rects[BarLinkParts.Glyph] = rectGlyph;
			}
			Rects[BarLinkParts.OpenArrow] = rect;
		}
		protected override void CalcHorizontalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcHorizontalViewInfo(g, sourceObject, r);
			if(!IsDrawPart(BarLinkParts.OpenArrow)) return;
			Rectangle rect = Rects[BarLinkParts.Select];
			rect.X = rect.Right - DrawParameters.Constants.BarButtonArrowWidth;
			rect.Width = DrawParameters.Constants.BarButtonArrowWidth;
			Rects[BarLinkParts.OpenArrow] = rect;
		}
		/// <summary>
		/// The growth is measured against the width before the base call. The arrow rectangle is
		/// then shifted right by that amount so it stays at the right edge. An empty arrow
		/// rectangle is left untouched.
		/// </summary>
		public override void UpdateLinkWidthInSubMenu(int linkWidth) {
			int inc = linkWidth - Bounds.Width;
			base.UpdateLinkWidthInSubMenu(linkWidth);
			Rectangle rect = Rects[BarLinkParts.OpenArrow];
			if(rect.IsEmpty) return;
			Rects.Offset(BarLinkParts.OpenArrow, inc, 0);
		}
		protected override void CalcInMenuViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcInMenuViewInfo(g, sourceObject, r);
			if(!IsDrawPart(BarLinkParts.OpenArrow)) return;
			Rectangle rect = Rects[BarLinkParts.Select];
			// In a menu, the arrow starts one pixel inside the right indent and is
			// SubMenuArrowWidth wide.
			rect.X = rect.Right - CalcLinkIndent(BarIndent.Right) + 1;
			rect.Width = DrawParameters.Constants.SubMenuArrowWidth;
			Rects[BarLinkParts.OpenArrow] = rect;
		}
	}
	public class BarLargeButtonLinkViewInfo : BarButtonLinkViewInfo {
		public BarLargeButtonLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
		public virtual BarLargeButtonItemLink Link { get { return base.Link as BarLargeButtonItemLink; } }
		/// <summary>
		/// An explicit LargeGlyph size wins. Without one, the image list's ImageSize is used when a
		/// large image exists; otherwise the size is empty.
		/// </summary>
		public virtual Size LargeGlyphSize {
			get {
				Size res = Size.Empty;
				if(Link.IsLargeImageExist && Link.Item.LargeGlyph == null) res = Link.Item.Manager.LargeImages.ImageSize;
				if(Link.Item.LargeGlyph != null) res = Link.Item.LargeGlyph.Size;
				return res;
			}
		}
		public override BarItemCaptionAlignment CaptionAlignment { get { return Link.Item.CaptionAlignment; } }
		/// <summary>
		/// In a menu, or without a large image, the base small image is used. Otherwise the order
		/// is: the state's glyph, then its index into LargeImages, then the Normal-state image. The
		/// recursion ends because Normal is never retried.
		/// </summary>
		public override Image GetLinkImage(BarLinkState state) {
			if(!Link.IsLargeImageExist || IsLinkInMenu) return base.GetLinkImage(state);
			Image image = null;
			int index = -1;
			CalcLinkLargeImage(state, ref index, ref image);
			ImageList imageList = Link.Item.Manager.LargeImages;
			if(image == null && IsValidLargeIndex(index)) image = imageList.Images[index];
			if(image == null && state != BarLinkState.Normal) image = GetLinkImage(BarLinkState.Normal);
			return image;
		}
		/// <summary>
		/// Highlighted and Pressed share the hot image. Every other state except Disabled, Checked
		/// included, gets the normal image.
		/// </summary>
		protected virtual void CalcLinkLargeImage(BarLinkState state, ref int index, ref Image image) {
			switch(state) {
				case BarLinkState.Highlighted:
				case BarLinkState.Pressed:
					image = Link.Item.LargeGlyphHot;
					index = Link.Item.LargeImageIndexHot;
					return;
				case BarLinkState.Disabled:
					image = Link.Item.LargeGlyphDisabled;
					index = Link.Item.LargeImageIndexDisabled;
					return;
				default:
					image = Link.Item.LargeGlyph;
					index = Link.Item.LargeImageIndex;
					return;
			}
		}
		public virtual bool IsLargeImageExist(BarLinkState state) {
			if(!Link.IsLargeImageExist) return false;
			Image image = null;
			int index = -1;
			CalcLinkLargeImage(state, ref index, ref image);
			return IsValidLargeIndex(index) || image != null;
		}
		/// <summary>
		/// An index is valid only when LargeImages exists and 0 &lt;= index &lt; Count. With 5
		/// images, index 5 is rejected.
		/// </summary>
		public virtual bool IsValidLargeIndex(int index) {
			if(Link.Item.Manager.LargeImages == null || index < 0 || index >= Link.Item.Manager.LargeImages.Images.Count) return false;
			return true;
		}
		/// <summary>
		/// Shadow and image indents are added only to a non-empty size, and the result then passes
		/// through RaiseGlyphSizeEvent. The size is empty when the glyph part is not drawn on a
		/// bar. For example, 32x32 with indents of 2 and 3 each way gives 37x37.
		/// </summary>
		public override Size GlyphSize {
			get {
				if(IsLinkInMenu || !Link.IsLargeImageExist) return base.GlyphSize;
				Size res = LargeGlyphSize;
				if(!res.IsEmpty) {
					res.Width += DrawParameters.Constants.ImageShadowHIndent;
					res.Height += DrawParameters.Constants.ImageShadowVIndent;
					res.Width += DrawParameters.Constants.ImageHIndent;
					res.Height += DrawParameters.Constants.ImageVIndent;
				}
				res = RaiseGlyphSizeEvent(res);
				if((!IsDrawPart(BarLinkParts.Glyph) && !IsLinkInMenu)) return Size.Empty;
				return res;
			}
		}
	}
}
