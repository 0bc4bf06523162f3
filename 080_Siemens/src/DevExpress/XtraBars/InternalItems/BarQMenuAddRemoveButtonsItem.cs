/*
 * Private helper items and links for quick-customization menus, recent-item expanders, empty
 * placeholders, the system menu and MDI child buttons. A customization button either runs a
 * command named by its BarString tag, or mirrors and toggles the visibility of the link in its tag
 * through its checked state. MDI buttons act on the form held in ChildForm. Their links make the
 * minimize button start a far-aligned group.
 */
using DevExpress.XtraEditors.ViewInfo;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraBars.Helpers;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Internal;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Controls;
namespace DevExpress.XtraBars.InternalItems {
	public class BarQMenuAddRemoveButtonsItem : BarSubItem {
		internal BarQMenuAddRemoveButtonsItem(BarManager manager) {
			this.isPrivateItem = true;
			this.Manager = manager;
		}
	}
	public class BarQMenuCustomizationItem : BarButtonItem {
		public Bar QBar = null;
		public virtual BarItemLink InnerLink { get { return Tag as BarItemLink; } } 
		internal BarQMenuCustomizationItem(Bar bar, BarManager barManager, bool showChecks) : base(barManager, true) {
			this.QBar = bar;
			if(showChecks) this.ButtonStyle = BarButtonStyle.Check;
		}
		/// <summary>
		/// Clicking a visibility toggle (tagged with a link) keeps the submenu open so several
		/// links can be changed in a row, while command items close it.
		/// </summary>
		public override bool CloseSubMenuOnClick { get { return !(Tag is BarItemLink); } }
		protected override bool IsPrivateItem { get { return true; } }
		/// <summary>
		/// The tag picks the command: CustomizeButton opens manager customization, and ResetButton
		/// asks QBar to reset unless QBar is null. The base click runs afterward in every case.
		/// </summary>
		protected override bool OnClick(BarItemLink link) {
			if(Tag is BarString) {
				BarString tag = (BarString)Tag;
				if(tag == BarString.CustomizeButton) Manager.Customize();
				if(tag == BarString.ResetButton && QBar != null)QBar.AskReset();
			}
			return base.OnClick(link);
		}
		public override bool Down {
			get {
				// The down field is refreshed from the tagged link's visibility before being
				// reported, so the check mark follows the link even when it was changed elsewhere.
				if(Tag is BarItemLink) {
					down = (Tag as BarItemLink).Visible;
				}
				return base.Down;
			}
			set {
				// The previous state must be read before base.Down changes the field. The link's
				// visibility is then set to its inverse, so a visible link (old true) becomes
				// hidden.
				bool old = down;
				base.Down = value;
				if(InnerLink != null) {
					InnerLink.Visible = !old;
				}
			}
		}
	}
	public class BarRecentExpanderItem : BarItem {
		public Controls.SubMenuBarControl FormBarControl;
		internal BarRecentExpanderItem(Controls.SubMenuBarControl formBarControl, BarManager barManager) : base(barManager) {
			this.FormBarControl = formBarControl;
		}
		protected override BarItemPaintStyle CalcRealPaintStyle(BarItemLink link) {
			return BarItemPaintStyle.Caption;
		}
		protected override bool IsPrivateItem { get { return true; } }
	}
	public class BarEmptyItem : BarItem {
		internal BarEmptyItem(BarManager barManager) : base(barManager) {
		}
		protected override bool IsPrivateItem { get { return true; } }
	}
	public class BarSystemMenuItemLink : BarSubItemLink {
		internal BarSystemMenuItemLink(BarItemLinks ALinks, BarItem AItem, object ALinkedObject)
			: base(ALinks, AItem, ALinkedObject) {
			this.AllowOpenEmpty = true;
		}
		protected override Rectangle CalcLinkOwnerRect(Rectangle sourceRect) {
			return Rectangle.Empty;
		}
	}
	public class BarMdiButtonItemLink : BarLargeButtonItemLink {
		internal BarMdiButtonItemLink(BarItemLinks ALinks, BarItem AItem, object ALinkedObject)
			: base(ALinks, AItem, ALinkedObject) {
		}
		public new BarMdiButtonItem Item { get { return base.Item as BarMdiButtonItem; } }
		/// <summary>
		/// Only the Minimize button qualifies, so it starts a group and aligns Far, while Restore
		/// and Close align Near.
		/// </summary>
		bool IsFirstSystemButton {
			get { return Item.ItemType == BarMdiButtonItem.SystemItemType.Minimize; }
		}
		protected override bool IsStartGroup {
			get {
				return IsFirstSystemButton;
			}
		}
		protected override StringAlignment Alignment {
			get {
				if(IsFirstSystemButton) return StringAlignment.Far;
				else return StringAlignment.Near;
			}
		}
	}
	public class BarMdiButtonItem : BarLargeButtonItem {
		private Form childForm;
		private SystemItemType itemType;
		Bitmap largeGlyphPressed = null;
		internal BarMdiButtonItem(BarManager manager, SystemItemType itemType) {
			this.ShowCaptionOnBar = false;
			this.isPrivateItem = true;
			this.childForm = null;
			this.itemType = itemType;
			this.Manager = manager;
		}
		public virtual Bitmap LargeGlyphPressed {
			get { return largeGlyphPressed; }
			set {
				// The item owns the pressed glyph: a replaced bitmap is disposed, and a new one is
				// made transparent in place, so the caller's bitmap itself is changed.
				if(this.LargeGlyphPressed == value) return;
				if(largeGlyphPressed != null)
					largeGlyphPressed.Dispose();
				largeGlyphPressed = value;
				if(largeGlyphPressed != null)
					largeGlyphPressed.MakeTransparent();
			}
		}
		public virtual Form ChildForm {
			get { return childForm; }
			set { childForm = value; }
		}
		public SystemItemType ItemType { get { return itemType; } }
		protected override bool CanKeyboardSelect {
			get {
				return false;
			}
		}
		protected override BarItemPaintStyle CalcRealPaintStyle(BarItemLink link) {
			return BarItemPaintStyle.CaptionInMenu;
		}
		protected override bool OnClick(BarItemLink link) {
			// Without a child form the click does nothing, and every path returns false without
			// calling the base click.
			if(ChildForm == null) return false;
			switch(itemType) {
				case SystemItemType.Minimize:
					ChildForm.WindowState = FormWindowState.Minimized;
					break;
				case SystemItemType.Restore:
					ChildForm.WindowState = FormWindowState.Normal;
					break;
				case SystemItemType.Close:
					// ChildForm reads null while Close runs. It is restored only if the form is
					// not disposed afterward, as when closing is cancelled.
					Form form = ChildForm;
					this.ChildForm = null;
					form.Close();
					if(!form.IsDisposed)
						this.ChildForm = form;
					break;
			}
			return false;
		}
		public enum SystemItemType {
			Minimize, Restore, Close
		}
	}
}
