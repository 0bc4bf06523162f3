/*
 * Design-time support for the editor controls: a designer that gives a newly dropped button editor
 * its default button, a modal property editor that opens a standalone repository dialog on the
 * edited component, and a drop-down property editor that lists the field names of a data source.
 * For the field picker, the editor finds a ListFields attribute on the edited property, reads the
 * property it names from the component by reflection to get the data source, and passes that
 * source to an internal list form shown through the drop-down service. The form records the chosen
 * name on a click or Enter and closes the drop-down through the editor's edSvc field. The editor
 * then reads EditValue and replaces the value only when it is non-null, so Escape or an empty
 * click keeps the old value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Persistent;
#pragma warning disable IDE0130
#pragma warning disable IDE0060

namespace DevExpress.XtraEditors.Design
{
    /// <summary>
    /// Designer for the button editor that adds a default button to a newly created control.
    /// </summary>
    public sealed class ButtonEditDesigner : ControlDesigner
    {
        /// <summary>
        /// Runs once when the designer creates a new component; the base call comes first so the
        /// control is fully set up before the button is added.
        /// </summary>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            ButtonEdit edit = Control as ButtonEdit;
            if (edit != null && edit.Properties != null)
            {
                // BeginInit/EndInit bracket the change so the default button is added as one
                // initialization batch.
                edit.BeginInit();
                edit.Properties.AddDefaultButton();
                edit.EndInit();
            }
        }

    }

    /// <summary>
    /// Allows to edit repository items via the Properties editor.
    /// </summary>
    public sealed class RepositoryItemsEditor : UITypeEditor
    {
        /// <summary>
        /// Set from the provider on each EditValue call.
        /// </summary>
        internal IWindowsFormsEditorService edSvc = null;
        /// <summary>
        /// Invokes the Repository Item collection editor.
        /// </summary>
        /// <param name="context">The designer context.</param>
        /// <param name="provider">The service provider.</param>
        ///<param name="value">The default editor value.</param>
        ///<returns>The repository collection</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a component instance or a provider there is nothing to edit, so the incoming
            // value is returned unchanged.
            if (context == null || context.Instance == null || provider == null) return value;
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null) return value;
            // The dialog works directly on context.Instance, and the incoming value is returned as
            // is, so edits reach the component through the dialog rather than through the return
            // value.
            PersistentRepositoryEditorStandalone editorForm = new PersistentRepositoryEditorStandalone(context.Instance);
            edSvc.ShowDialog(editorForm);
            editorForm.Dispose();
            return value;
        }

        /// <summary>
        /// Gets how the editor should be invoked.
        /// </summary>
        /// <param name="context">The designer context.</param>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal only when there is an instance; otherwise the base style, which for
            // UITypeEditor is None.
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }
    }


    /// <summary>
    /// Allows to pick a data source field name via the Properties editor.
    /// </summary>
    public sealed class LookUpFieldsEditor : UITypeEditor
    {
        /// <summary>
        /// Kept on the editor so the drop-down form can call CloseDropDown through its
        /// back-reference to this editor.
        /// </summary>
        internal IWindowsFormsEditorService edSvc = null;
        /// <summary>
        /// Invokes the field list drop-down.
        /// </summary>
        /// <param name="context">The designer context.</param>
        /// <param name="provider">The service provider.</param>
        ///<param name="value">The default editor value.</param>
        ///<returns>The selected field name, or the default value</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.Instance == null || provider == null) return value;
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null) return value;

            // Example: if the property carries ListFields with Name "DataSource", the component's
            // DataSource property value becomes the source. Without the attribute, source stays
            // null and the list comes up empty.
            object source = null;
            foreach (Attribute attr in context.PropertyDescriptor.Attributes)
            {
                if (attr is ListFields)
                {
                    string name = (attr as ListFields).Name;
                    object instance = context.Instance;
                    source = instance.GetType().GetProperty(name).GetValue(instance, null);
                    break;
                }
            }
            LookUpFieldsEditorForm view = new LookUpFieldsEditorForm(this, source);
            // DropDownControl blocks until CloseDropDown is called, so view.EditValue is read only
            // after the user has chosen or cancelled.
            edSvc.DropDownControl(view);
            // A null result means no choice or Escape, so the old value is kept.
            if (view.EditValue != null) value = view.EditValue;
            view.Dispose();
            return value;
        }

        /// <summary>
        /// Gets how the editor should be invoked.
        /// </summary>
        /// <param name="context">The designer context.</param>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;
            return base.GetEditStyle(context);
        }
    }


    /// <summary>
    /// Borderless, non-top-level form used as the content of the property grid drop-down.
    /// </summary>
    internal class LookUpFieldsEditorForm : Form
    {
        LookUpFieldsEditor mainEditor;
        ListBox listBox;
        /// <summary>
        /// fieldName stays null until a name is committed by a click or Enter.
        /// </summary>
        object dataSource, fieldName;
        public LookUpFieldsEditorForm(LookUpFieldsEditor editor, object ds)
        {
            mainEditor = editor;
            dataSource = ds;
            fieldName = null;
            StartPosition = FormStartPosition.WindowsDefaultBounds;
            MaximizeBox = false;
            MinimizeBox = false;
            FormBorderStyle = FormBorderStyle.None;
            TopLevel = false;
            ShowInTaskbar = false;
            TopMost = true;
            listBox = new ListBox();
            listBox = new ListBox();
            listBox.Dock = DockStyle.Fill;
            listBox.BorderStyle = BorderStyle.None;
            listBox.MouseUp += new MouseEventHandler(lbMouseUp);
            int count = BuildFieldsList();
            // The height fits between 1 and 7 rows: 3 fields give 3 rows, 0 fields give 1 row, and
            // 12 fields give 7 rows.
            Size = new Size(0, listBox.ItemHeight * Math.Min(7, Math.Max(count, 1)));
            Controls.Add(listBox);
        }

        /// <summary>
        /// Returns the number of names added; this is 0 when the source is null or is neither an
        /// IList nor a DataTable.
        /// </summary>
        int BuildFieldsList()
        {
            if (dataSource == null) return 0;
            IList listSource = dataSource as IList;
            if (listSource == null)
            {
                // A DataTable is not an IList, but its DefaultView is, and as an ITypedList it
                // yields column names even when the table has no rows.
                DataTable table = dataSource as DataTable;
                if (table != null)
                    listSource = table.DefaultView;
                if (listSource == null) return 0;
            }
            PropertyDescriptorCollection props = GetPropertyCollection(listSource);
            if (props != null)
            {
                for (int i = 0; i < props.Count; i++)
                {
                    PropertyDescriptor pd = props[i];
                    listBox.Items.Add(pd.Name);
                }
            }
            return listBox.Items.Count;
        }

#pragma warning disable CA1305 // Specify IFormatProvider
        /// <summary>
        /// An ITypedList supplies its properties from its schema; any other list is described by
        /// its first item, so an empty plain list, or a first item with no properties, gives null.
        /// </summary>
        static PropertyDescriptorCollection GetPropertyCollection(IList lst)
        {
            if (lst != null)
            {
                if (lst is ITypedList)
                {
                    return (lst as ITypedList).GetItemProperties(null);
                }
                else
                    if (lst.Count > 0)
                {
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(lst[0]);
                    if (props == null || props.Count == 0) return null;
                    return props;
                }
            }
            return null;
        }
#pragma warning restore CA1305 // Specify IFormatProvider

        /// <summary>
        /// A click commits the current selection, if any, and closes the drop-down; a click with
        /// nothing selected closes it with fieldName unchanged.
        /// </summary>
        public void lbMouseUp(object sender, MouseEventArgs e)
        {
            if (listBox.SelectedItem != null)
                fieldName = listBox.SelectedItem.ToString();
            mainEditor.edSvc.CloseDropDown();
        }
        /// <summary>
        /// Enter commits the selection and Escape clears fieldName so the editor keeps its old
        /// value; returning true marks the key as handled so it goes no further.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                if (listBox.SelectedItem != null)
                    fieldName = listBox.SelectedItem.ToString();
                mainEditor.edSvc.CloseDropDown();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                fieldName = null;
                mainEditor.edSvc.CloseDropDown();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        /// <summary>
        /// Read by LookUpFieldsEditor after the drop-down closes; null means keep the old value.
        /// </summary>
        public object EditValue { get { return fieldName; } }
    }
}
