// Stands in for the DevExpress control library (no registry serves it): the designer's drop-down for a
// property that takes one item of a repository; the editor built on it says which repository
// (GetRepository).
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors.Repository;
namespace DevExpress.XtraEditors.Design
{
    public class EditFieldEditor : UITypeEditor
    {
        protected virtual PersistentRepository GetRepository(ITypeDescriptorContext context)
        {
            return null;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            PersistentRepository repository = GetRepository(context);
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (repository == null || service == null) return value;
            ListBox list = new ListBox { BorderStyle = BorderStyle.None };
            list.Items.Add("(none)");
            foreach (RepositoryItem item in repository.Items)
            {
                list.Items.Add(item.Id);
            }
            list.SelectedIndex = value is RepositoryItem current ? repository.Items.IndexOf(current.Id) + 1 : 0;
            list.Click += (sender, e) => service.CloseDropDown();
            service.DropDownControl(list);
            return list.SelectedIndex <= 0 ? null : repository.Items[list.SelectedIndex - 1];
        }
    }
}
