/*
 * Lays out a static text link that never draws as highlighted or pressed. The item's left and
 * right indents are added to the measured size and then taken off the rectangle before base
 * layout, so the caption sits inside them; rotated drawing applies them along the height. Unless
 * AutoSize is Content, the caption extent comes from the link's Width or a spring width.
 */
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo {
	public class BarStaticLinkViewInfo : BarLinkViewInfo {
		public BarStaticLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
		public virtual BarStaticItemLink Link { get { return base.Link as BarStaticItemLink; } }
		public override void UpdateLinkInfo(object sourceObject) {
			base.UpdateLinkInfo(sourceObject);
			// Any previous format is disposed. A clone with the item's alignment is made only for
			// non-Near alignment; otherwise the field stays null.
			if(linkCaptionStringFormat != null) linkCaptionStringFormat.Dispose();
			linkCaptionStringFormat = null;
			if(Link.Item.TextAlignment != StringAlignment.Near) {
				linkCaptionStringFormat = (StringFormat)LinkCaptionStringFormat.Clone();
				linkCaptionStringFormat.Alignment = Link.Item.TextAlignment;
			}
		}
		public override bool CanDrawAs(BarLinkState state) {
			switch(state) {
				case BarLinkState.Highlighted: return false;
				case BarLinkState.Pressed: return false;
				default:
					return base.CanDrawAs(state);
			}
		}
		protected override Size CalcRealCaptionSize(Graphics g) {
			Size res = CalcCaptionSize(g);
			// An empty caption gets zero width unless AutoSize is None.
			if(Link.DisplayCaption == null || Link.DisplayCaption.Length == 0) {
				if(Link.Item.AutoSize != BarStaticItemSize.None) res.Width = 0;
			}
			return res;
		}
		protected override Size CalcLinkHorizontalSize(Graphics g, object sourceObject) {
			Size size = base.CalcLinkHorizontalSize(g, sourceObject);
			size.Width += Link.Item.LeftIndent + Link.Item.RightIndent;
			if(IsSpringLink && SpringLink.SpringWidth > 0)
				size.Width = SpringLink.SpringWidth;
			return size;
		}
		protected override void CalcHorizontalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			// The indents come off before base layout, and Bounds holds the shrunk rectangle. For
			// example, X=0 and width 100 with indents 4 and 6 give X=4 and width 90.
			r.X += Link.Item.LeftIndent;
			r.Width -= Link.Item.LeftIndent + Link.Item.RightIndent;
			Rects[BarLinkParts.Bounds] = r;
			base.CalcHorizontalViewInfo(g, sourceObject, r);
		}
		protected override Size CalcLinkVerticalSize(Graphics g, object sourceObject) {
			Size size = base.CalcLinkVerticalSize(g, sourceObject);
			if(IsDrawVerticalRotated) {
				size.Height += Link.Item.LeftIndent + Link.Item.RightIndent;
				if(IsSpringLink && SpringLink.SpringWidth > 0)
					size.Height = SpringLink.SpringWidth;
			}
			else size.Width += Link.Item.LeftIndent + Link.Item.RightIndent;
			return size;
		}
		protected override void CalcVerticalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			if(IsDrawVerticalRotated) {
				r.Y += Link.Item.LeftIndent;
				r.Height -= Link.Item.LeftIndent + Link.Item.RightIndent;
			}
			else {
				r.X += Link.Item.LeftIndent;
				r.Width -= Link.Item.LeftIndent + Link.Item.RightIndent;
			}
			Rects[BarLinkParts.Bounds] = r;
			base.CalcVerticalViewInfo(g, sourceObject, r);
		}
		/// <summary>
		/// The indents across the text direction are fixed at 0 before and 1 after. Every other
		/// case uses the base indent.
		/// </summary>
		protected override int CalcLinkIndent(BarIndent linkIndent) {
			if(IsDrawVerticalRotated) {
				switch(linkIndent) {
					case BarIndent.Left:
						return 0;
					case BarIndent.Right:
						return 1;
				}
			}
			else {
				switch(linkIndent) {
					case BarIndent.Top:
						return 0;
					case BarIndent.Bottom:
						return 1;
				}
			}
			return base.CalcLinkIndent(linkIndent);
		}
		protected override Size CalcCaptionSize(Graphics g) {
			BarStaticItem item = Link.Item;
			// Content, or Spring on a bar that cannot spring links, keeps the measured caption.
			// Otherwise the extent along the text, the height when rotated, comes from Link.Width
			// or the spring values.
			if(item.AutoSize == BarStaticItemSize.Spring) {
				if(BarControl == null || !BarControl.IsCanSpringLinks) {
					return base.CalcCaptionSize(g);
				}
			}
			if(item.AutoSize == BarStaticItemSize.Content) return base.CalcCaptionSize(g);
			Size res = base.CalcCaptionSize(g);
			int width = Link.Width;
			if(IsSpringLink) {
				if(SpringLink.SpringWidth > 0) {
					width = SpringLink.SpringWidth - SpringLink.SpringTempWidth - SpringLink.SpringMinWidth;
				}
				else width = SpringLink.SpringMinWidth;
			}
			if(IsDrawVerticalRotated) res.Height = width;
			else res.Width = width;
			return res;
		}
	}
}
