/*
 * Type editor that supplies the editors repository for a BarEditItem being edited, taken from the
 * item's manager. It returns null when there is no context, when the instance is not a
 * BarEditItem, or when the item has no manager.
 */
namespace DevExpress.XtraBars.Design {
	using System.Drawing.Design;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.ComponentModel.Design;
	using DevExpress.Utils.Frames;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Design.Frames;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.XtraEditors.Design;
	using DevExpress.Utils;

	public class RepositoryEditEditor : EditFieldEditor {
		protected override PersistentRepository GetRepository(ITypeDescriptorContext context) {
			if(context == null) return null;
			BarEditItem editItem = context.Instance as BarEditItem;
			return (editItem == null || editItem.Manager == null) ? null : editItem.Manager.EditorsRepository;
		}
	}
	
}
