/*
 * Computes paint state and layout for links that open a submenu or a list of links. It reserves an
 * open-arrow strip whenever the link is in a menu or on a bar that is not the main menu.
 * UpdateLinkInfo adds the arrow part first; the size, indent and rectangle calculations then test
 * it through IsDrawPart. In bar layouts the arrow strip is twice BarMenuButtonArrowWidth, carved
 * from the right or, when rotated, the bottom of the select rectangle. Two small subclasses reuse
 * this behaviour unchanged or with a fixed arrow and no glyph.
 */
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo {
	public class BarCustomContainerLinkViewInfo : BarLinkViewInfo {
		public BarCustomContainerLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
		public virtual BarCustomContainerItemLink Link { get { return base.Link as BarCustomContainerItemLink; } }
		protected virtual bool IsNeedOpenArrow { get { return IsLinkInMenu || (Link.Bar != null && !Link.Bar.IsMainMenu); } }
		public override void UpdateLinkInfo(object sourceObject) {
			base.UpdateLinkInfo(sourceObject);
			if(IsNeedOpenArrow)
				drawParts |= BarLinkParts.OpenArrow;
		}
		/// <summary>
		/// For an opened link, Normal is returned in two cases: while customizing it is the
		/// customize-selected link, or another highlighted link sits at the same or a lower
		/// LiveLinkLevelCore. Otherwise the result is Highlighted.
		/// </summary>
		protected override BarLinkState CalcLinkState() {
			BarLinkState state = BarLinkState.Normal;
			if(Link.Opened) {
				BarItemLink actor = Link.Manager.SelectionInfo.HighlightedLink;
				if(Manager.IsCustomizing)
					if(Link == Manager.SelectionInfo.CustomizeSelectedLink) return BarLinkState.Normal;
				if((actor != null) && (actor != Link) && (Link.Manager.SelectionInfo.HighlightedLink.LiveLinkLevelCore <= Link.LiveLinkLevelCore))
					return BarLinkState.Normal;
				return BarLinkState.Highlighted;
			}
			if(!Link.Manager.IsCustomizing)
				if(CanDrawAs(BarLinkState.Highlighted)) {
					// The link is hot when it is highlighted, no other link is pressed (a press
					// elsewhere is ignored in menus) and nothing is being edited. It is also hot
					// when AllowPaintHighlightWhenEditing allows it.
					if(((Manager.SelectionInfo.HighlightedLink == Link) &&
						((Manager.SelectionInfo.PressedLink == null) ||
						  (Manager.SelectionInfo.PressedLink == Link) || IsLinkInMenu) &&
						 (Manager.SelectionInfo.EditingLink == null)) ||
					   (Manager.SelectionInfo.AllowPaintHighlightWhenEditing(Link)))
						state |= BarLinkState.Highlighted;
				}
			// On a bar, a pressed container paints as Highlighted, never as Pressed.
			if(CanDrawAs(BarLinkState.Pressed) && !IsLinkInMenu && Link == Manager.SelectionInfo.PressedLink) state = BarLinkState.Highlighted;
			return state;
		}
		protected override void CalcVerticalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcVerticalViewInfo(g, sourceObject, r);
			if(!IsDrawPart(BarLinkParts.OpenArrow)) return;
			Rectangle rect = Rects[BarLinkParts.Select];
			if(IsDrawPart(BarLinkParts.OpenArrow)) {
				// Rotated drawing puts the arrow strip at the bottom. Otherwise it goes at the
				// right, and the glyph is re-centred in the bounds minus the strip.
				if(IsDrawVerticalRotated) {
					rect.Y = rect.Bottom - DrawParameters.Constants.BarMenuButtonArrowWidth * 2;
					rect.Height = DrawParameters.Constants.BarMenuButtonArrowWidth * 2;
				}
				else {
					rect.X = rect.Right - DrawParameters.Constants.BarMenuButtonArrowWidth * 2;
					rect.Width = DrawParameters.Constants.BarMenuButtonArrowWidth * 2;
					Rectangle rectGlyph = Rects[BarLinkParts.Glyph];
					Rectangle rectBounds = Rects[BarLinkParts.Bounds];
					rectGlyph.X = rectBounds.X + (rectBounds.Width - GlyphSize.Width - rect.Width) / 2;
					Rects[BarLinkParts.Glyph] = rectGlyph;
				}
			}
			Rects[BarLinkParts.OpenArrow] = rect;
		}
		protected override void CalcHorizontalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcHorizontalViewInfo(g, sourceObject, r);
			if(!IsDrawPart(BarLinkParts.OpenArrow)) return;
			Rectangle rect = Rects[BarLinkParts.Select];
			rect.X = rect.Right - DrawParameters.Constants.BarMenuButtonArrowWidth * 2;
			rect.Width = DrawParameters.Constants.BarMenuButtonArrowWidth * 2;
			Rects[BarLinkParts.OpenArrow] = rect;
		}
		/// <summary>
		/// The arrow rectangle moves right by the growth measured before the base call; an empty
		/// one stays put.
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
			rect.X = rect.Right - CalcLinkIndent(BarIndent.Right) + 1;
			rect.Width = DrawParameters.Constants.SubMenuArrowWidth;
			Rects[BarLinkParts.OpenArrow] = rect;
		}
		/// <summary>
		/// For a bar link that shows the arrow but no glyph, the side indents are halved; for
		/// example, RealLinkHorzIndent 8 gives 4. Top and Bottom are halved only for rotated
		/// drawing. Every other case uses the base indent.
		/// </summary>
		protected override int CalcLinkIndent(BarIndent linkIndent) {
			if(IsNeedOpenArrow && !IsLinkInMenu && !IsDrawPart(BarLinkParts.Glyph)) {
				if(DrawMode == BarLinkDrawMode.Vertical) {
					switch(linkIndent) {
						case BarIndent.Left:
							return Link.RealLinkVertIndent / 2;
						case BarIndent.Right:
							return Link.RealLinkVertIndent / 2;
					}
				}
				else {
					switch(linkIndent) {
						case BarIndent.Left:
							return Link.RealLinkHorzIndent / 2;
						case BarIndent.Right:
							return Link.RealLinkHorzIndent / 2;
					}
				}
				if(IsDrawVerticalRotated) {
					switch(linkIndent) {
						case BarIndent.Top:
							return Link.RealLinkVertIndent / 2;
						case BarIndent.Bottom:
							return Link.RealLinkVertIndent / 2;
					}
				}
			}
			return base.CalcLinkIndent(linkIndent);
		}
		protected override Size CalcLinkHorizontalSize(Graphics g, object sourceObject) {
			Size size = base.CalcLinkHorizontalSize(g, sourceObject);
			if(IsDrawPart(BarLinkParts.OpenArrow)) size.Width += DrawParameters.Constants.BarMenuButtonArrowWidth;
			return size;
		}
		/// <summary>
		/// Rotated drawing lengthens the height for the arrow; otherwise the width grows.
		/// </summary>
		protected override Size CalcLinkVerticalSize(Graphics g, object sourceObject) {
			Size size = base.CalcLinkVerticalSize(g, sourceObject);
			if(IsDrawPart(BarLinkParts.OpenArrow))
				if(IsDrawVerticalRotated)
					size.Height += DrawParameters.Constants.BarMenuButtonArrowWidth;
				else size.Width += DrawParameters.Constants.BarMenuButtonArrowWidth;
			return size;
		}
	}
	public class BarSubItemLinkViewInfo : BarLinkContainerLinkViewInfo {
		public BarSubItemLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
	}
	public class BarQMenuAddRemoveButtonsLinkViewInfo : BarCustomContainerLinkViewInfo {
		public BarQMenuAddRemoveButtonsLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
		/// <summary>
		/// Always shows the arrow, draws no glyph and uses no left indent.
		/// </summary>
		protected override bool IsNeedOpenArrow { get { return true; } }
		public override Size GlyphSize { get { return Size.Empty; } }
		protected override int CalcLinkIndent(BarIndent indent) {
			if(indent == BarIndent.Left) return 0;
			return base.CalcLinkIndent(indent);
		}
	}
}
