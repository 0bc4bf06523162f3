/*
 * Design-time support for PopupMenu. A new menu is linked to its container's BarManager, and the
 * menu's property descriptors are converted after filtering. The designer offers a Customize verb,
 * plus an import verb when the manager has a form and its container holds a ContextMenu with
 * items. Import lists those menus in a picker dialog, asks for a yes/no confirmation, then hands
 * the chosen menu's items to BarManagerDesigner.CreateMenus, showing any exception in an error
 * box.
 */
namespace DevExpress.XtraBars.Designer {
	using System;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.ComponentModel.Design;
	using System.Collections;
	using System.ComponentModel;
	using DevExpress.Utils.Design;

	public class PopupMenuDesigner : ComponentDesigner {
		PopupMenu Menu { get { return Component as PopupMenu; } }
		BarManager Manager { get { return Menu == null ? null : Menu.Manager; } }

		void OnCustomizeClick(object sender, System.EventArgs e) {
			if(Menu == null) return;
			Menu.Customize();
		}
		protected override void PostFilterProperties(IDictionary properties) {
			base.PostFilterProperties(properties);
			DXPropertyDescriptor.ConvertDescriptors(properties);
		}
		public override DesignerVerbCollection Verbs {
			get {
				// The verb list is rebuilt on every read, so the import verb appears or disappears
				// as context menus are added or removed.
				DesignerVerbCollection res = new DesignerVerbCollection(new DesignerVerb[] {	new DesignerVerb("Customize", new EventHandler(OnCustomizeClick))});
				if(Manager != null && Manager.Form != null && ContextMenu != null)
					res.Add(new DesignerVerb("Import from ContextMenu", new EventHandler(OnImportClick)));
				return res;
			}
		}
		protected ContextMenu[] ContextMenu {
			get {
				if(Manager == null || Manager.Container == null) return null;
				ArrayList list = new ArrayList();
				foreach(IComponent component in Manager.Container.Components) {
					ContextMenu menu = component as ContextMenu;
					// Context menus with no items are skipped because there would be nothing to
					// import.
					if(menu != null && menu.MenuItems != null && menu.MenuItems.Count >= 1) {
						if(component is ContextMenu) list.Add(component);
					}
				}
				// No candidates yields null rather than an empty array, and callers test for null.
				if(list.Count == 0) return null;
				return list.ToArray(typeof(ContextMenu)) as ContextMenu[];
			}
		}
		public override void InitializeNewComponent(IDictionary defaultValues) {
			base.InitializeNewComponent(defaultValues);
			if(Menu == null || Menu.Container == null) return;
			if(Menu.Manager == null) {
				Menu.Manager = DesignHelpers.GetBarManager(Menu.Container); 
			}
		}
		void OnImportClick(object sender, System.EventArgs e) {
			ContextMenu[] menus = ContextMenu;
			// The candidate list is read again at click time because the container may have
			// changed since the verbs were built.
			if(Manager == null || Manager.Form == null || menus == null) return;
			int index = 0;
			using(DevExpress.XtraBars.Design.contextMenuForm frm = new DevExpress.XtraBars.Design.contextMenuForm()) {
				frm.cbConvert.Items.Clear();
				foreach(ContextMenu menu in menus) {
					frm.cbConvert.Items.Add(menu.Site.Name);
				}
				// At least one menu exists here, so the first entry can always be preselected.
				frm.cbConvert.SelectedIndex = 0;
				if(frm.ShowDialog() != DialogResult.OK || frm.cbConvert.SelectedIndex < 0) return;
				// The index is read inside the using block, before the dialog is disposed.
				index = frm.cbConvert.SelectedIndex;
			}
			// Picker entries were added in the same order as menus, so the index maps straight
			// back to the chosen menu.
			ContextMenu menu1 = menus[index];
			if(menu1 == null) return;
			if(MessageBox.Show(null, "Do you really want to import '" + menu1.Site.Name + "' into the BarManager ?", "BarManager Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
			// A failed conversion is reported in a message box rather than being thrown back to
			// the designer host.
			try {
				DoConvert(menu1);
			} 
			catch(Exception ex) {
				MessageBox.Show(null, "Some errors have occured while importing (" + ex.Message + ")", "BarManager Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		void DoConvert(ContextMenu menu) {
			BarManagerDesigner.CreateMenus(Manager, Menu, null, menu.MenuItems);
		}
	}
}
