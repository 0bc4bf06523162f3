/*
 * Menu item that lists the manager's toolbars, and optionally its dock windows, as check buttons
 * that show or hide them, plus a shared button that opens customization. The list is rebuilt from
 * Manager.DockableObjects each time the submenu requests data. Every click comes to one handler,
 * which tells the customization button apart by reference and finds the target object through the
 * button's Tag. LinksPersistInfo always returns null, so the generated links are never persisted.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.Utils;

namespace DevExpress.XtraBars {
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarToolbarsListItem : BarLinkContainerItem {
		BarButtonItem item;
		bool showCustomizationItem;
		bool showToolbars;
		bool showDockWindows;
		internal BarToolbarsListItem(bool isPrivateItem) : this() {
			this.isPrivateItem = true;
		}
		public BarToolbarsListItem() {
			this.showDockWindows = false;
			this.showToolbars = true;
			this.showCustomizationItem = true;
			// The customization button is created once and kept across rebuilds, unlike the
			// per-object buttons.
			this.item = new BarButtonItem(null, true);
			this.item.ItemClick += new ItemClickEventHandler(onItemClick);
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(this.item != null) {
					this.item.ItemClick -= new ItemClickEventHandler(onItemClick);
					this.item.Dispose();
				}
				this.item = null;
			}
			base.Dispose (disposing);
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override LinksInfo LinksPersistInfo {
			get {
				return null;
			}
			set {
			}
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Hidden), Browsable(false)]
		public override BarItemLinks ItemLinks { 
			get { return base.ItemLinks; }
		}
		protected override void OnManagerChanged() {
			base.OnManagerChanged();
			item.Manager = this.Manager;
			// The customization link is added as soon as a manager is known.
			if(Manager != null) 
				AddItem(item);
		}
		protected override void OnGetItemData() {
			// Removes every link, including the customization one, which is added back at the end
			// when allowed.
			ClearLinks();
			foreach(IDockableObject obj in this.Manager.DockableObjects) {
				string objName;
                if (obj is Bar) {
                    Bar bar = obj as Bar;
                    // Skips every bar when toolbars are not shown, and otherwise skips the main
                    // menu, bars that may not be closed, and hidden bars outside design mode.
                    if (!this.ShowToolbars || bar.IsMainMenu || bar.IsOption(BarOptionFlags.DisableClose) ||
                        (bar.IsOption(BarOptionFlags.Hidden) && !this.Manager.IsDesignMode)) continue;
                    objName = bar.BarName;
                }
                else {
                    BarDockWindow dockW = obj as BarDockWindow;
                    if (!this.ShowDockWindows || dockW.Hidden) continue;
                    objName = dockW.DockCaption;
                }
                BarButtonItem item = new BarButtonItem(Manager, true);
				item.Caption = objName;
				item.Tag = obj;
				item.ButtonStyle = BarButtonStyle.Check;
				// Down mirrors the current visibility, so the check shows which objects are
				// visible.
				item.Down = obj.IsVisible;
				item.ItemClick += new ItemClickEventHandler(this.onItemClick);
				AddItem(item);
			}
			if(this.Manager.AllowCustomization && this.ShowCustomizationItem) {
				BarItemLink link = this.AddItem(this.item);
				link.Caption = Manager.GetString(BarString.CustomizeButton);
				link.BeginGroup = true;
			}
			base.OnGetItemData ();
		}
		[DefaultValue(true), Category("Appearance")]
		public virtual bool ShowCustomizationItem { 
			get { return this.showCustomizationItem; }
			set { this.showCustomizationItem = value; }
		}
		[DefaultValue(true), Category("Appearance")]
		public virtual bool ShowToolbars {
			get { return this.showToolbars; }
			set { this.showToolbars = value; }
		}
		[DefaultValue(false), Category("Appearance")]
		public virtual bool ShowDockWindows {
			get { return this.showDockWindows; }
			set { this.showDockWindows = value; }
		}
		private void onItemClick(object sender, ItemClickEventArgs e) {
			if(e.Item == this.item) {
				Manager.Customize();
				return;
			}
			IDockableObject obj = e.Item.Tag as IDockableObject;
			// Buttons without a dockable object in Tag do nothing.
			if(obj == null) return;
			// Visibility is taken from the button's Down state, and a bar is then pinned or
			// unpinned to match.
			obj.IsVisible = ((BarButtonItem)e.Item).Down;
			if(obj is Bar) ((Bar)obj).Pinned(obj.IsVisible);
		}
	}
}
