/*
 * Implements IBarObject for a form tied to the BarManager given to the constructor. The form
 * reports itself as a bar object and returns that manager. It asks not to close a menu on clicks
 * inside it, and asks to close on an outside click or on lost focus.
 */
namespace DevExpress.XtraBars.Design {
	using DevExpress.Utils;
	using System.Windows.Forms;
	using DevExpress.XtraBars.Controls;
	using System.Windows.Forms.Design;
	using DevExpress.Utils.Frames;
	using DevExpress.XtraEditors.Design;
	using DevExpress.XtraEditors;
	using DevExpress.Utils.Design;
	using DevExpress.XtraEditors.Controls;

	internal class PopupMenuEditorForm : System.Windows.Forms.Form, IBarObject {
		BarManager manager;
		internal PopupMenuEditorForm(BarManager manager) { 
			this.manager = manager;
		}
		bool IBarObject.IsBarObject { get { return true; } }
		BarManager IBarObject.Manager { get { return manager; } }
		bool IBarObject.ShouldCloseMenuOnClick(MouseInfoArgs e) { return false; }
		bool IBarObject.ShouldCloseOnOuterClick(MouseInfoArgs e) { return true; }
		bool IBarObject.ShouldCloseOnLostFocus(System.Windows.Forms.Control newFocus) { return true; }
	}
}
