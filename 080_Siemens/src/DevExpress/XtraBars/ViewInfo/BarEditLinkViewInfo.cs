/*
 * Lays out and sets the state of a bar link that hosts an editor. It keeps a separate editor view
 * info and the rectangle the editor occupies at the link's right. The constructor builds the
 * editor view info from the link's EditProperties. Each layout pass sizes the editor through
 * GetEditSize, which also caches the height read by CalcLinkContentsHeight. The pass then places
 * the editor and calls UpdateViewInfo to push bounds, value and hot-track state into it.
 * CalcLinkIndent widens the right indent by the editor width so the base layout leaves room;
 * rotated vertical drawing gets no editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
namespace DevExpress.XtraBars.ViewInfo {
	public class BarEditLinkViewInfo : BarLinkViewInfo {
		DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo editViewInfo;
		Rectangle editRectangle;
		/// <summary>
		/// Set by every GetEditSize call; it is zero when there is no editor.
		/// </summary>
		int editHeight;
		public BarEditLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) {
			editViewInfo = null;
			CreateEditViewInfo();
		}
		public virtual BarEditItemLink Link { get { return base.Link as BarEditItemLink; } }
		protected override BarLinkState CalcLinkState() {
			BarLinkState res = base.CalcLinkState();
			// The link currently being edited always draws Highlighted.
			if(res != BarLinkState.Highlighted && Link == Manager.SelectionInfo.EditingLink)
				res = BarLinkState.Highlighted;
			return res;
		}
		public virtual Rectangle EditRectangle { get { return editRectangle; } set { editRectangle = value; } }
		public virtual BaseEditViewInfo EditViewInfo { get { return editViewInfo; } }
		public virtual int EditHeight { get { return editHeight; } }
		/// <summary>
		/// The glyph is removed first. In Standard style, only the caption is shown in menus and
		/// only the glyph on bars.
		/// </summary>
		public override void UpdateLinkInfo(object sourceObject) {
			base.UpdateLinkInfo(sourceObject);
			drawParts &= ~BarLinkParts.Glyph;
			if(Link.PaintStyle == BarItemPaintStyle.Standard) {
				drawParts &= ~BarLinkParts.Caption;
				if(IsLinkInMenu) drawParts |= BarLinkParts.Caption;
				else drawParts |= BarLinkParts.Glyph;
			}
		}
		/// <summary>
		/// On unrotated links, Pressed and Highlighted paint as Normal. A disabled highlighted
		/// link, or a highlighted link in a menu, keeps Highlighted.
		/// </summary>
		public override BarLinkState CalcRealPaintState() {
			BarLinkState state = base.CalcRealPaintState();
			if(!IsDrawVerticalRotated) {
				if((Link.Enabled == false) && (state == BarLinkState.Highlighted))
					return state;
				if(IsLinkInMenu && (state == (BarLinkState.Highlighted))) return BarLinkState.Highlighted;
				if(state == BarLinkState.Pressed || state == BarLinkState.Highlighted)
					return BarLinkState.Normal;
			}
			return state;
		}
		/// <summary>
		/// Returning early leaves editViewInfo as it was, null right after construction. Rotated
		/// drawing clears it.
		/// </summary>
		protected virtual void CreateEditViewInfo() {
			if(this.Link == null || this.Link.EditProperties == null) return;
			editViewInfo = null;
			if(IsDrawVerticalRotated) return;
			editViewInfo = Link.EditProperties.CreateViewInfo();
			EditViewInfo.Update(Link.EditProperties);
			EditViewInfo.Enabled = Link.Enabled;
			EditViewInfo.DetailLevel = DetailLevel.Minimum;
			EditViewInfo.DetailLevel = DetailLevel.Full;
		}
		protected override void CalcInMenuViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcInMenuViewInfo(g, sourceObject, r);
		}
		/// <summary>
		/// The editor is right-aligned in the bounds using the base indent, because the overridden
		/// CalcLinkIndent already includes the editor width.
		/// </summary>
		public override void UpdateLinkWidthInSubMenu(int linkWidth) {
			base.UpdateLinkWidthInSubMenu(linkWidth);
			if(EditViewInfo == null) return;
			Rectangle linkRect = Rects[BarLinkParts.Bounds];
			EditRectangle = linkRect;
			editRectangle.Width = GetEditSize(BarGraphics.Graphics).Width;
			editRectangle.X = linkRect.Right - base.CalcLinkIndent(BarIndent.Right) - EditRectangle.Width;
			UpdateViewInfo(BarManager.zeroPoint);
		}
		/// <summary>
		/// A spring width becomes SpringWidth - SpringTempWidth + SpringMinWidth; for example, 200,
		/// 150 and 50 give 100. Without a spring width, SpringMinWidth is used, and a non-spring
		/// link gets 0.
		/// </summary>
		protected virtual int CalcSpringEditWidth() {
			int newWidth = 0;
			if(IsSpringLink) {
				if(SpringLink.SpringWidth > 0) {
					newWidth = SpringLink.SpringWidth - SpringLink.SpringTempWidth + SpringLink.SpringMinWidth;
				} else newWidth = SpringLink.SpringMinWidth;
			}
			return newWidth;
		}
		protected override void CalcHorizontalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			// Cleared first so it stays empty when there is no editor.
			EditRectangle = Rectangle.Empty;
			base.CalcHorizontalViewInfo(g, sourceObject, r);
			if(EditViewInfo == null) return;
			EditRectangle = r;
			editRectangle.Size = GetEditSize(g);
			// The height is clipped to the link and then centred. For example, r height 24 and
			// editor 20 move Y down by 2.
			if(r.Height < editRectangle.Height) editRectangle.Height = r.Height;
			if(IsSpringLink) {
				editRectangle.Width = CalcSpringEditWidth();
			}
			editRectangle.X = r.Right - base.CalcLinkIndent(BarIndent.Right) - EditRectangle.Width;
			editRectangle.Y += (r.Height - EditRectangle.Height) / 2;
			UpdateViewInfo(BarManager.zeroPoint);
		}
		protected override void CalcVerticalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			EditRectangle = Rectangle.Empty;
			base.CalcVerticalViewInfo(g, sourceObject, r);
			if(IsDrawVerticalRotated || EditViewInfo == null) return;
			// Vertical layout keeps the full link height; only the width and X are set.
			EditRectangle = r;
			editRectangle.Width = GetEditSize(g).Width;
			editRectangle.X = r.Right - base.CalcLinkIndent(BarIndent.Right) - EditRectangle.Width;
			UpdateViewInfo(BarManager.zeroPoint);
		}
		protected override int CalcLinkContentsHeight(Graphics g) {
			// Depends on editHeight from the latest GetEditSize call.
			return EditHeight - (CalcLinkIndent(BarIndent.Top) + CalcLinkIndent(BarIndent.Bottom));
		}
		protected override Size CalcLinkHorizontalSize(Graphics g, object sourceObject) {
			Size size = base.CalcLinkHorizontalSize(g, sourceObject);
			// The spring width replaces the measured width only when it is at least 20.
			if(!IsSpringLink || SpringLink.SpringWidth < 20) return size;
			size.Width = SpringLink.SpringWidth;
			return size;
		}
		protected virtual Size GetEditSize(Graphics g) {
			editHeight = 0;
			if(IsDrawVerticalRotated || EditViewInfo == null)
				return Size.Empty;
			// AddGraphics is paired with ReleaseGraphics in finally. The height is the larger of
			// the editor's minimum and the item's EditHeight; the width is Link.Width.
			g = BarGraphics.AddGraphics(g);
			Size res = Size.Empty;
			try {
				res.Height = EditViewInfo.CalcMinHeight(g);
				res.Height = Math.Max(res.Height, Link.Item.EditHeight);
				res.Width = Link.Width;
				editHeight = res.Height;
			}
			finally {
				BarGraphics.ReleaseGraphics();
			}
			return res;
		}
		protected override int CalcLinkIndent(BarIndent linkIndent) {
			int res = base.CalcLinkIndent(linkIndent);
			if(IsDrawVerticalRotated || EditViewInfo == null) return res;
			Size editSize = Size.Empty;
			editSize = GetEditSize(BarGraphics.Graphics);
			if(IsSpringLink) {
				editSize.Width = CalcSpringEditWidth();
			}
			// Only the right indent grows, by the editor or spring width.
			if(linkIndent == BarIndent.Right) return res + editSize.Width;
			return res;
		}
		/// <summary>
		/// The editor hot-tracks whenever the mouse is inside the bounds and the manager is not
		/// customizing. Otherwise it hot-tracks only when the link is keyboard-highlighted.
		/// </summary>
		public virtual bool CalcAlwaysHotTrack(Point mousePosition) {
			if(Link.Manager.IsCustomizing || !Bounds.Contains(mousePosition))
				return Link.Manager.SelectionInfo.KeyboardHighlightedLink == Link;
			return true;
		}
		public override void UpdateViewInfo(Point mousePosition) {
			base.UpdateViewInfo(mousePosition);
			if(EditViewInfo == null) return;
			// While customizing, the zero point is used so mouse position has no effect.
			if(Link.Manager.IsCustomizing) {
				mousePosition = BarManager.zeroPoint;
			}
			EditViewInfo.AlwaysHotTrack = CalcAlwaysHotTrack(mousePosition);
			EditViewInfo.Bounds = EditRectangle;
			EditViewInfo.EditValue = Link.Item.EditValue;
			EditViewInfo.Calc(Control.MouseButtons, mousePosition, EditViewInfo.Bounds);
		}
	}
}
