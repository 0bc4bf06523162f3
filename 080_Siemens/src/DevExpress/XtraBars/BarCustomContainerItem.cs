/*
 * Base class for bar items that open a submenu. It owns the ItemLinks collection that the submenu
 * shows, the submenu's look (background color and brush, background image and side-bar width) and
 * the events around opening it. Callers inside the library use the internal ...Core methods when a
 * submenu is about to fetch data, pops up, closes or paints its menu bar. Each of those forwards
 * to a protected virtual method that derived items override or that raises the public event.
 * BackColor and the brush that painting reads share state: setting the color rebuilds that brush.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Utils;

namespace DevExpress.XtraBars {
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarCustomContainerItem : BarItem {
		/// <summary>
		/// Color.Empty means the item has no color of its own, and BackBrush then falls back to the
		/// manager's submenu color.
		/// </summary>
		Color backColor = Color.Empty;
		Image image;
		/// <summary>
		/// This brush is owned by the item and exists only while BackColor is not empty;
		/// CreateBrush disposes the previous one.
		/// </summary>
		Brush backBrush = null;
		int menuBarWidth = 0;
		BarItemLinks itemLinks = null;


		internal BarCustomContainerItem(BarManager barManager) : base(barManager) {
			// A collection owned by the item, so new links know the submenu they stand in.
			this.itemLinks = new BarItemLinkCollection(this);
		}
		internal BarCustomContainerItem() : this(null) { }
		[DefaultValue(0), Category("Appearance")]
		public virtual int MenuBarWidth {
			get { return this.menuBarWidth; }
			set {
				// Negative widths clamp to 0, so a width of -5 is stored as 0.
				if(value < 0) value = 0;
				if(this.MenuBarWidth == value) return;
				this.menuBarWidth = value;
			}
		}
		/// <summary>
		/// The designer serializer writes BackColor only when a color has been set.
		/// </summary>
		internal bool ShouldSerializeBackColor() { return this.BackColor != Color.Empty; }
		internal void ResetBackColor() { this.BackColor = Color.Empty; }
		[XtraSerializableProperty, Category("Appearance")]
		public virtual Color BackColor {
			get { return this.backColor; }
			set {
				if(this.BackColor == value) return;
				this.backColor = value;
				CreateBrush();
			}
		}
		[DefaultValue(null), Category("Appearance")]
		public virtual Image BackgroundImage {
			get { return this.image; }
			set {
				if(BackgroundImage == value) return;
				this.image = value;
			}
		}
		[XtraSerializableProperty(true, false, true), Browsable(false)]
		public virtual BarItemLinks ItemLinks {
			get { return this.itemLinks; }
		}
		/// <summary>
		/// Returns the item's own brush when there is one, otherwise the manager's shared submenu
		/// brush, which this item neither creates nor disposes.
		/// </summary>
		internal Brush BackBrush {
			get { 
				if(this.backBrush != null) return this.backBrush;
				return Manager.DrawParametersCore.Colors.Brushes(BarColor.SubMenuBackColor);
			}
		}
		/// <summary>
		/// Searches depth-first: an item nested two submenus down is found through the recursive
		/// ContainsItem call on each linked item. Links without an item are skipped.
		/// </summary>
		public override bool ContainsItem(BarItem item) {
			foreach(BarItemLink link in ItemLinks) {
				if(link.Item == null) continue;
				if(link.Item == item) return true;
				if(link.Item.ContainsItem(item)) return true;
			}
			return false;
		}
		/// <summary>
		/// Standard style is resolved per link: a link inside a menu shows caption and glyph, and a
		/// link on a bar shows only the caption. Any other style is used as set.
		/// </summary>
		protected override BarItemPaintStyle CalcRealPaintStyle(BarItemLink link) {
			BarItemPaintStyle style = PaintStyle;
			if(BarItemPaintStyle.Standard == style) {
				if(link.IsLinkInMenu) style = BarItemPaintStyle.CaptionGlyph;
				else style = BarItemPaintStyle.Caption;
			}
			return style;
		}
		internal void OnCloseUpCore() { OnCloseUp(); }
		protected virtual void OnCloseUp() {
			if(this.CloseUp != null) this.CloseUp(this, EventArgs.Empty);
		}
		internal void OnPopupCore() { OnPopup(); }
		protected virtual void OnPopup() {
			if(this.Popup != null) this.Popup(this, EventArgs.Empty);
		}
		internal void OnGetItemDataCore() { OnGetItemData(); }
		protected virtual void OnGetItemData() {
			if(this.GetItemData != null) this.GetItemData(this, EventArgs.Empty);
		}
		protected virtual void ItemsCollectionChanged() {
			if(this.ItemLinksChanged != null) this.ItemLinksChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Disposes the old brush before dropping it, so repeated color changes leave no undisposed
		/// brushes. An empty color leaves backBrush null.
		/// </summary>
		private void CreateBrush() {
			if(this.backBrush != null) this.backBrush.Dispose();
			this.backBrush = null;
			if(this.BackColor == Color.Empty) return;
			this.backBrush = new SolidBrush(this.BackColor);
		}
		public event EventHandler Popup;
		public event EventHandler CloseUp;
		public event EventHandler GetItemData;
		public event BarCustomDrawEventHandler PaintMenuBar;
		protected virtual void RaisePaintMenuBar(BarCustomDrawEventArgs e) {
			if(PaintMenuBar != null) PaintMenuBar(this, e);
		}
		internal void RaisePaintMenuBarCore(BarCustomDrawEventArgs e) { RaisePaintMenuBar(e); }
		internal event EventHandler ItemLinksChanged;
	}
}
